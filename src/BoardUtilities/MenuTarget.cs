namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum MenuTarget
    /// </summary>
    public enum MenuTarget
    {
        /// <summary>
        /// The screens
        /// </summary>
        [Description("Screen")]
        Screens, 
        
        /// <summary>
        /// The capsules
        /// </summary>
        [Description("Capsules")]
        Capsules
    }
}
