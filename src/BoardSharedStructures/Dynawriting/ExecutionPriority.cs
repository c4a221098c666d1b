using System.ComponentModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// Execution priority
    /// </summary>
    public enum ExecutionPriority
    {
        /// <summary>
        /// High priority
        /// </summary>
        [Description("High")]
        High = 0,
        /// <summary>
        /// Normal priority
        /// </summary>
        [Description("Normal")]
        Normal = 1,
        /// <summary>
        /// Low priority
        /// </summary>
        [Description("Low")]
        Low = 2
    }
}
