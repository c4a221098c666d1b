namespace BoardUtilities
{
    /// <summary>
    /// Enum OfficeApplication
    /// </summary>
    public enum OfficeApplication
    {
        /// <summary>
        /// The excel
        /// </summary>
        Excel, 
        
        /// <summary>
        /// The power point
        /// </summary>
        PowerPoint, 
        
        /// <summary>
        /// The word
        /// </summary>
        Word
    }
}
