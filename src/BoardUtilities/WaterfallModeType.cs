namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum WaterfallModeType
    /// </summary>
    public enum WaterfallModeType
    {
        /// <summary>
        /// The cumulated
        /// </summary>
        [Description("Cumulated")]
        Cumulated, 
        
        /// <summary>
        /// The cumulated by group
        /// </summary>
        [Description("Cumulated By Group")]
        CumulatedByGroup, 
        
        /// <summary>
        /// The not cumulated
        /// </summary>
        [Description("NotCumulated")]
        NotCumulated
    }
}
