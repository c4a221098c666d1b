namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum ScreenType
    /// </summary>
    public enum ScreenType
    {
        /// <summary>
        /// The screen
        /// </summary>
        [Description("Screen")]
        Screen, 
        
        /// <summary>
        /// The template
        /// </summary>
        [Description("Mask")]
        Template, 
        
        /// <summary>
        /// The black board
        /// </summary>
        [Description("PinBoard")]
        BlackBoard
    }
}
