namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum PriorityEnum
    /// </summary>
    public enum PriorityEnum
    {
        /// <summary>
        /// The primary
        /// </summary>
        [Description("Primary")]
        Primary, 
        
        /// <summary>
        /// The secondary
        /// </summary>
        [Description("Secondary")]
        Secondary
    }
}
