namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum SqlDateModeEnum
    /// </summary>
    public enum SqlDateModeEnum
    {
        /// <summary>
        /// The number
        /// </summary>
        [Description("Number")]
        Number,

        /// <summary>
        /// The text
        /// </summary>
        [Description("Text")]
        Text
    }
}
