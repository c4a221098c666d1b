namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum InsertRowPosition
    /// </summary>
    public enum InsertRowPosition
    {
        /// <summary>
        /// The on top fixed
        /// </summary>
        [Description("Top fixed")]
        OnTopFixed,

        /// <summary>
        /// The on top
        /// </summary>
        [Description("Top")]
        OnTop,

        /// <summary>
        /// The on bottom fixed
        /// </summary>
        [Description("Bottom fixed")]
        OnBottomFixed,

        /// <summary>
        /// The on bottom
        /// </summary>
        [Description("Bottom")]
        OnBottom
    }
}
