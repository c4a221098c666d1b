using System.ComponentModel;

namespace BoardSharedStructures.Grouping
{
    /// <summary>
    /// A row of the flat view of a tree list view: an item, its group and its depth.
    /// </summary>
    public interface ITreeListViewItemContainer : INotifyPropertyChanged
    {
        bool IsExpanded { get; set; }

        /// <summary>
        /// Depth in the flat view: top-level rows are 0, and each nesting adds 1.
        /// </summary>
        int Level { get; }

        ITreeListViewGroupBase Parent { get; }

        ITreeListViewItem Data { get; }

        int Index { get; }
    }
}
