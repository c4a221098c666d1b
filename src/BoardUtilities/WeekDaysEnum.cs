namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum WeekDaysEnum
    /// </summary>
    public enum WeekDaysEnum
    {
        /// <summary>
        /// The sunday
        /// </summary>
        [Description("Sunday")]
        Sunday,
        
        /// <summary>
        /// The monday
        /// </summary>
        [Description("Monday")]
        Monday, 
        
        /// <summary>
        /// The tuesday
        /// </summary>
        [Description("Tuesday")]
        Tuesday, 
        
        /// <summary>
        /// The wednesday
        /// </summary>
        [Description("Wednesday")]
        Wednesday, 
        
        /// <summary>
        /// The thursday
        /// </summary>
        [Description("Thursday")]
        Thursday, 
        
        /// <summary>
        /// The friday
        /// </summary>
        [Description("Friday")]
        Friday, 
        
        /// <summary>
        /// The saturday
        /// </summary>
        [Description("Saturday")]
        Saturday
    }
}
