namespace BoardUtilities
{
    /// <summary>
    /// Enum LayoutAnalysisTrafficLight
    /// </summary>
    public enum LayoutAnalysisTrafficLight : byte
    {
        /// <summary>
        /// The not info cube
        /// </summary>
        NotInfoCube = 0, 
        
        /// <summary>
        /// The red
        /// </summary>
        Red = 1, 
        
        /// <summary>
        /// The yellow
        /// </summary>
        Yellow = 2, 
        
        /// <summary>
        /// The green
        /// </summary>
        Green = 3
    }
}
