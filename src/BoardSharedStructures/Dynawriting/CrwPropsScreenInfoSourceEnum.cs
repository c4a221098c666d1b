using System.ComponentModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// Represents the property source
    /// </summary>
    public enum CrwPropsScreenInfoSourceEnum
    {
        /// <summary>
        /// Not applicable.
        /// </summary>
        [Description("None")]
        NA = 0,
        /// <summary>
        /// Matched contains the screen title text
        /// </summary>
        [Description("Screen Title")]
        ScreenTitle = 1,
        /// <summary>
        /// Matched contains the screen layout title text
        /// </summary>
        [Description("Layout Title")]
        LayoutTitle =2,
        /// <summary>
        /// Matched contains the layout block cube content
        /// </summary>
        [Description("Layout Block Cube")]
        LayoutBlockCube=3,
        /// <summary>
        /// Matched contains the layout block algorithm content
        /// </summary>
        [Description("Layout Block Algorithm")]
        LayoutBlockAlgorithm=4,
        /// <summary>
        /// Matched contains the layout block entity content
        /// </summary>
        [Description("Layout Block Entity")]
        LayoutBlockEntity=5,
        /// <summary>
        /// Matched contains the layout entity by row name
        /// </summary>
        [Description("Entity By Row")]
        EntityByRow=6,
        /// <summary>
        /// Matched contains the layout entity by column name
        /// </summary>
        [Description("Entity By Col")]
        EntityByCol=7,
        /// <summary>
        /// Matched contains the screen annotations content
        /// </summary>
        [Description("Screen Annotations")]
        ScreenAnnotations=8,
        /// <summary>
        /// Matched contains a dynawrite field content
        /// </summary>
        [Description("DynaWrite")]
        DynaWrite=9,
        /// <summary>
        /// Matched contains the capsule name.
        /// </summary>
        [Description("Capsule Name")]
        CapsuleName = 10
    }
}
