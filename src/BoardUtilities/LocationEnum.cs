namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum LocationEnum
    /// </summary>
    public enum LocationEnum
    {
        /// <summary>
        /// The remote
        /// </summary>
        [Description("Shared")]
        Remote,

        /// <summary>
        /// The local
        /// </summary>
        [Description("Local")]
        Local
    }
}
