namespace BoardUtilities
{
    using BoardSilverlightSharedStructures;

    /// <summary>
    /// Enum IntervalTypes
    /// </summary>
    public enum IntervalTypes
    {
        /// <summary>
        /// The first
        /// </summary>
        First, 
        
        /// <summary>
        /// The last
        /// </summary>
        Last,

        /// <summary>
        /// The range
        /// </summary>
        [BoardString(" .. ")]
        Range,

        /// <summary>
        /// All
        /// </summary>
        [BoardString(", ")]
        All
    }
}
