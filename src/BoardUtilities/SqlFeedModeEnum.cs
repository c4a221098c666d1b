namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum SqlFeedModeEnum
    /// </summary>
    public enum SqlFeedModeEnum
    {
        /// <summary>
        /// The clear update
        /// </summary>
        [Description("Clear Update")]
        Clear_Update,

        /// <summary>
        /// The delete insert
        /// </summary>
        [Description("Delete Insert")]
        Delete_Insert
    }
}
