namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum RankingFunctionsEnum
    /// </summary>
    public enum RankingFunctionsEnum
    {
        /// <summary>
        /// The vertical
        /// </summary>
        [Description("Vertical %")]
        Vertical = 1, 
        
        /// <summary>
        /// The cumulated vertical
        /// </summary>
        [Description("Cumulated Vertical %")]
        CumulatedVertical = 2, 
        
        /// <summary>
        /// The counter
        /// </summary>
        [Description("Counter")]
        Counter = 3, 
        
        /// <summary>
        /// The cumulated counter
        /// </summary>
        [Description("Cumulated Counter %")]
        CumulatedCounter = 4, 
        
        /// <summary>
        /// The cumulated value
        /// </summary>
        [Description("Cumulated Value")]
        CumulatedValue = 5, 
        
        /// <summary>
        /// The eightyninetyfive
        /// </summary>
        [Description("80-95 Ranking")]
        EightyNinetyfive = 6
    }
}
