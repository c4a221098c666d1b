namespace BoardUtilities
{
    /// <summary>
    /// Enum OfficeVersion
    /// </summary>
    public enum OfficeVersion
    {
        /// <summary>
        /// The office2010
        /// </summary>
        Office2010,

        /// <summary>
        /// The office2007
        /// </summary>
        Office2007,

        /// <summary>
        /// The office2003
        /// </summary>
        Office2003,

        /// <summary>
        /// The unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// The registry not available
        /// </summary>
        RegistryNotAvailable
    }
}
