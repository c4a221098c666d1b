namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum TotalModeEnum
    /// </summary>
    public enum TotalModeEnum
    {
        /// <summary>
        /// The total
        /// </summary>
        [Description("Total")]
        Total,

        /// <summary>
        /// The calculated
        /// </summary>
        [Description("Calculated")]
        Calculated,

        /// <summary>
        /// The no total
        /// </summary>
        [Description("NoTotal")]
        NoTotal,

        /// <summary>
        /// The avg
        /// </summary>
        [Description("AVG")]
        AVG,

        /// <summary>
        /// The max
        /// </summary>
        [Description("MAX")]
        MAX,

        /// <summary>
        /// The min
        /// </summary>
        [Description("MIN")]
        MIN,

        /// <summary>
        /// The stddev
        /// </summary>
        [Description("STDDEV")]
        STDDEV,

        /// <summary>
        /// The tot
        /// </summary>
        [Description("TOT")]
        TOT,

        /// <summary>
        /// The count
        /// </summary>
        [Description("COUNT")]
        COUNT
    }
}
