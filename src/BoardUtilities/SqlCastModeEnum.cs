namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum SqlCastModeEnum
    /// </summary>
    public enum SqlCastModeEnum
    {
        /// <summary>
        /// The as is
        /// </summary>
        [Description("As Is")]
        As_Is,

        /// <summary>
        /// The convert
        /// </summary>
        [Description("Convert")]
        Convert
    }
}
