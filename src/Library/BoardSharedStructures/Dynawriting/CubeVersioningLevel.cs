/*
 * Two versioning levels stored as short; Low is zero, the default.
 */
using System.ComponentModel;

namespace BoardSharedStructures
{
    public enum CubeVersioningLevel : short
    {
        [Description("Low")]
        Low = 0,
        [Description("High")]
        High = 1
    }
}
