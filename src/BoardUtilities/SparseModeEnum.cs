namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum SparseModeEnum
    /// </summary>
    public enum SparseModeEnum
    {
        /// <summary>
        /// The dynamic
        /// </summary>
        [Description("Dynamic")]
        Dynamic,

        /// <summary>
        /// The internal
        /// </summary>
        [Description("Static")]
        Internal
    }
}
