namespace BoardSharedStructures
{
    /// <summary>
    /// Specifies the screen to use for drill down
    /// </summary>
    public enum DrillDownOptions
    {
        /// <summary>
        /// Display drillthoudhs inside a browser frame
        /// </summary>
        Embedded,
        /// <summary>
        /// Display drillthoudhs in a separate browser window
        /// </summary>
        Popup,
        /// <summary>
        /// no drill down
        /// </summary>
        Disabled
    }
}
