using System.ComponentModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// Represents the result (if any) of a compiler log entry.
    /// </summary>
    public enum CompilerErrorType
    {
        ///<summary>
        /// Functional error
        ///</summary>
        [Description("Functional")]
        Functional = 0,
        ///<summary>
        /// Performance error
        ///</summary>
        [Description("Performance")]
        Performance,
        ///<summary>
        /// Graphical error
        ///</summary>
        [Description("Graphical")]
        Graphical
    }
}
