namespace BoardUtilities
{
    /// <summary>
    /// Enum TemplateCellPositionEnum
    /// </summary>
    public enum TemplateCellPositionEnum
    {
        /// <summary>
        /// The header left
        /// </summary>
        HeaderLeft, 
        
        /// <summary>
        /// The header center
        /// </summary>
        HeaderCenter, 
        
        /// <summary>
        /// The header right
        /// </summary>
        HeaderRight, 
        
        /// <summary>
        /// The footer left
        /// </summary>
        FooterLeft, 
        
        /// <summary>
        /// The footer center
        /// </summary>
        FooterCenter, 
        
        /// <summary>
        /// The footer right
        /// </summary>
        FooterRight
    }
}
