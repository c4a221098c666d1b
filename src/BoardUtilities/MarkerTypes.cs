namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum MarkerTypes
    /// </summary>
    public enum MarkerTypes
    {
        /// <summary>
        /// The none
        /// </summary>
        [Description("None")]
        None, 
        
        /// <summary>
        /// The square
        /// </summary>
        [Description("Square")]
        Square, 
        
        /// <summary>
        /// The diamond
        /// </summary>
        [Description("Diamond")]
        Diamond, 
        
        /// <summary>
        /// The triangle
        /// </summary>
        [Description("Triangle")]
        Triangle, 
        
        /// <summary>
        /// The circle
        /// </summary>
        [Description("Circle")]
        Circle, 
        
        /// <summary>
        /// The star
        /// </summary>
        [Description("Star")]
        Star, 
        
        /// <summary>
        /// The hexagon
        /// </summary>
        [Description("Hexagon")]
        Hexagon, 
        
        /// <summary>
        /// The ring
        /// </summary>
        [Description("Ring")]
        Ring
    }
}
