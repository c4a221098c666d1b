namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum PageSize
    /// </summary>
    public enum PageSize
    {
        /// <summary>
        /// The small
        /// </summary>
        [Description("Small")]
        Small,

        /// <summary>
        /// The medium
        /// </summary>
        [Description("Medium")]
        Medium,

        /// <summary>
        /// The large
        /// </summary>
        [Description("Large")]
        Large
    }
}
