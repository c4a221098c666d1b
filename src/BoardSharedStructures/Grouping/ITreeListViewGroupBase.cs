using System.Collections;
using System.Collections.Specialized;

namespace BoardSharedStructures.Grouping
{
    /// <summary>
    /// A group of items in a tree list view: an item holding other items.
    /// </summary>
    public interface ITreeListViewGroupBase : ITreeListViewItem, INotifyCollectionChanged
    {
        int Count { get; }

        ITreeListViewItem this[int index] { get; }

        int IndexOf(ITreeListViewItem value);

        void RemoveAt(int index);

        void Remove(ITreeListViewItem value);

        /// <summary>
        /// Move in AdvancedObservableDataModel inserts items through this list, so it must accept
        /// insertions.
        /// </summary>
        IList ObservableCollection { get; }
    }
}
