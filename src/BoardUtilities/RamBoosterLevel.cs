namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum RamBoosterLevel
    /// </summary>
    public enum RamBoosterLevel : byte
    {
        /// <summary>
        /// The off
        /// </summary>
        [Description("Off")]
        Off = 0,

        /// <summary>
        /// The low
        /// </summary>
        [Description("Low")]
        Low = 1,

        /// <summary>
        /// The high
        /// </summary>
        [Description("High")]
        High = 2
    }
}
