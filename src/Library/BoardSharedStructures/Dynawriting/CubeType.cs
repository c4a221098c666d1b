using System.ComponentModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// Short-backed; Standard is 0 and the default, and BigData implicitly takes 1.
    /// </summary>
    public enum CubeType : short
    {
        /// <summary>
        /// Standard Cube
        /// </summary>
        [Description("Standard Cube")]
        Standard = 0,

        /// <summary>
        /// Big Data Cube
        /// </summary>
        [Description("BigData Cube")]
        BigData,
    }
}
