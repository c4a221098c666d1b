namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum LoggingLevelEnum
    /// </summary>
    public enum LoggingLevelEnum
    {
        /// <summary>
        /// The none
        /// </summary>
        [Description("None")]
        None,

        /// <summary>
        /// The moderate
        /// </summary>
        [Description("Moderate")]
        Moderate,

        /// <summary>
        /// The full
        /// </summary>
        [Description("Full")]
        Full
    }
}
