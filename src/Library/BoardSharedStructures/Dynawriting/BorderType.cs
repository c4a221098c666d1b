namespace BoardSharedStructures
{
    /// <summary>
    /// Specifies the border (cycle) type.
    /// </summary>
    public enum BorderType
    {
        /// <summary>
        /// Indica un ciclo di default
        /// </summary>
        Default = 0,
        /// <summary>
        /// Indica un ciclo custom
        /// </summary>
        Custom = 1,
        /// <summary>
        /// Indica un ciclo senza bordi
        /// </summary>
        None = 2
    }

}
