namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum ToolboxItemType
    /// </summary>
    public enum ToolboxItemType
    {
        /// <summary>
        /// The text
        /// </summary>
        [Description("Text")]
        Text, 
        
        /// <summary>
        /// The title
        /// </summary>
        [Description("Title")]
        Title, 
        
        /// <summary>
        /// The page number
        /// </summary>
        [Description("PageNumber")]
        PageNumber, 
        
        /// <summary>
        /// The date
        /// </summary>
        [Description("Date")]
        Date, 
        
        /// <summary>
        /// The image
        /// </summary>
        [Description("Image")]
        Image
    }
}
