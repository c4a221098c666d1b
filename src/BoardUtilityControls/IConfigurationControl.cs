using System.Collections.ObjectModel;
using BoardBaseClasses;

namespace BoardSharedStructures.BoardBaseClasses
{
    /// <summary>
    /// A configuration panel (ribbon group or window) that edits the controls it refers to.
    /// </summary>
    public interface IConfigurationControl
    {
        ReadOnlyCollection<BoardBaseControl> ReferenceObjs { get; set; }
    }
}
