namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum SelectMenuStyle  
    /// </summary>
    public enum SelectMenuStyle
    {
        /// <summary>
        /// The standard mega menu
        /// </summary>
        [Description("Full")]
        StandardMegaMenu, 
        
        /// <summary>
        /// The bread crumb
        /// </summary>
        [Description("Breadcrumb")]
        BreadCrumb, 
        
        /// <summary>
        /// The accordion
        /// </summary>
        [Description("Accordion")]
        Accordion,

        /// <summary>
        /// The vertical screens menu
        /// </summary>
        [Description("Flat Vertical")]
        VerticalScreensMenu,
      
        /// <summary>
        /// The horizontal screens menu
        /// </summary>
        [Description("Flat Horizontal")]
        HorizontalScreensMenu
    }
}
