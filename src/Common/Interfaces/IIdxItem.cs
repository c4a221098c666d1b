using BoardSharedStructures.Grouping;
using System.ComponentModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// Represents an item representing an object in a dictionary and able to show the properties defined below
    /// </summary>
    public interface IIdxItem : IItem, ITreeListViewItem, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the element idx as defined in the dictionary
        /// </summary>
        int Idx { get; }
    }
}
