namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum SearchOption
    /// </summary>
    public enum SearchOption
    {
        /// <summary>
        /// The code and desc
        /// </summary>
        [Description("CodeAndDesc")]
        CodeAndDesc, 
        
        /// <summary>
        /// The desc
        /// </summary>
        [Description("Desc")]
        Desc, 
        
        /// <summary>
        /// The code
        /// </summary>
        [Description("Code")]
        Code
    }
}
