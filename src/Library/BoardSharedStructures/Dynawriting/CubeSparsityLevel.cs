/*
 * Three sparsity levels stored as short; Description attributes give the display text.
 */
using System.ComponentModel; 

namespace BoardSharedStructures
{
    public enum CubeSparsityLevel : short
    {
        [Description("Low")]
        Low = 0,
        [Description("Medium")]
        Medium = 1,
        [Description("High")]
        High = 2
    }
}
