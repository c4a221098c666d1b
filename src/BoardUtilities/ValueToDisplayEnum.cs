namespace BoardUtilities
{
    /// <summary>
    /// Enum ValueToDisplayEnum
    /// </summary>
    public enum ValueToDisplayEnum
    {
        /// <summary>
        /// The value cube
        /// </summary>
        ValueCube, 
        
        /// <summary>
        /// The layout parameter cube
        /// </summary>
        LayoutParameterCube, 
        
        /// <summary>
        /// The visibility cube
        /// </summary>
        VisibilityCube, 
        
        /// <summary>
        /// The enabled cube
        /// </summary>
        EnabledCube, 
        
        /// <summary>
        /// The transparency cube
        /// </summary>
        TransparencyCube
    }
}
