namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum MonthsEnum
    /// </summary>
    public enum MonthsEnum : short
    {
        /// <summary>
        /// The january
        /// </summary>
        [Description("January")]
        January,

        /// <summary>
        /// The february
        /// </summary>
        [Description("February")]
        February,

        /// <summary>
        /// The march
        /// </summary>
        [Description("March")]
        March,

        /// <summary>
        /// The april
        /// </summary>
        [Description("April")]
        April,

        /// <summary>
        /// The may
        /// </summary>
        [Description("May")]
        May,

        /// <summary>
        /// The june
        /// </summary>
        [Description("June")]
        June,

        /// <summary>
        /// The july
        /// </summary>
        [Description("July")]
        July,

        /// <summary>
        /// The august
        /// </summary>
        [Description("August")]
        August,

        /// <summary>
        /// The september
        /// </summary>
        [Description("September")]
        September,

        /// <summary>
        /// The october
        /// </summary>
        [Description("October")]
        October,

        /// <summary>
        /// The november
        /// </summary>
        [Description("November")]
        November,

        /// <summary>
        /// The december
        /// </summary>
        [Description("December")]
        December
    }
}
