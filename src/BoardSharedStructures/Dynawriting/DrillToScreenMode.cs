using System;
using System.ComponentModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// Short-backed and Serializable; keep the explicit 0 and 1 values stable.
    /// </summary>
    [Serializable]
    public enum DrillToScreenMode : short
    {
        /// <summary>
        /// Attributed Drill to screen.
        /// </summary>
        [Description("Drill to screen")]
        DrillToScreen = 0,
        /// <summary>
        /// Attributed Go to screen.
        /// </summary>
        [Description("Go to screen")]
        GoToScreen = 1
    }
}
