namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum ShowDateOrTimeEnum
    /// </summary>
    public enum ShowDateOrTimeEnum
    {
        /// <summary>
        /// The date
        /// </summary>
        [Description("Date")]
        Date, 
        
        /// <summary>
        /// The time
        /// </summary>
        [Description("Time")]
        Time
    }
}
