namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum RelationsAccessModeEnum
    /// </summary>
    public enum RelationsAccessModeEnum
    {
        /// <summary>
        /// The analytical
        /// </summary>
        [Description("Analytical")]
        Analytical,

        /// <summary>
        /// The summarized
        /// </summary>
        [Description("Summarized")]
        Summarized,

        /// <summary>
        /// The residual
        /// </summary>
        [Description("Residual")]
        Residual,

        /// <summary>
        /// The default
        /// </summary>
        [Description("Default")]
        Default
    }
}
