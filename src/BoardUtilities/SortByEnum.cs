namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum SortByEnum
    /// </summary>
    public enum SortByEnum
    {
        /// <summary>
        /// The none
        /// </summary>
        [Description("None")]
        None, 
        
        /// <summary>
        /// The code
        /// </summary>
        [Description("Code")]
        Code, 
        
        /// <summary>
        /// The desc
        /// </summary>
        [Description("Desc")]
        Desc
    }
}
