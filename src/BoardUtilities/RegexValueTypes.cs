namespace BoardUtilities
{
    using BoardSilverlightSharedStructures;

    /// <summary>
    /// Enum RegexValueTypes
    /// </summary>
    public enum RegexValueTypes
    {
        /// <summary>
        /// The decimal
        /// </summary>
        [BoardString(@"\d*")]
        Decimal,

        /// <summary>
        /// The code desc
        /// </summary>
        [BoardString("(?:Desc|CodeDesc|Default|Code)")]
        CodeDesc,
        
        /// <summary>
        /// The any
        /// </summary>
        [BoardString("[^\"]*")]
        Any,

        /// <summary>
        /// The interval
        /// </summary>
        [BoardString("(?:First|Last|Range|All)")]
        Interval
    }
}
