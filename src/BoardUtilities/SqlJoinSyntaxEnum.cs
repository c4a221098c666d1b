namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum SqlJoinSyntaxEnum
    /// </summary>
    public enum SqlJoinSyntaxEnum
    {
        /// <summary>
        /// The where
        /// </summary>
        [Description("Where")]
        Where,

        /// <summary>
        /// The join
        /// </summary>
        [Description("Join")]
        Join
    }
}
