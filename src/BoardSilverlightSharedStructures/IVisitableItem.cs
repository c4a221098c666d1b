using System.Collections;

namespace BoardSilverlightSharedStructures
{
    /// <summary>
    /// An item whose children can be walked (site map folders, page designers).
    /// </summary>
    public interface IVisitableItem
    {
        IEnumerable GetChildren();
    }
}
