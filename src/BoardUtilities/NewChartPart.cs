namespace BoardUtilities
{
    /// <summary>
    /// Enum NewChartPart
    /// </summary>
    public enum NewChartPart
    {
        /// <summary>
        /// The chart
        /// </summary>
        Chart, 
        
        /// <summary>
        /// The legend
        /// </summary>
        Legend, 
        
        /// <summary>
        /// The title
        /// </summary>
        Title
    }
}
