/*
 * Represents one row of a flattened tree: a data item, the group holding it, its depth and an
 * expand flag whose changes the owning model reacts to. When given a parent group the row
 * subscribes to that group's CollectionChanged through a handler that holds the row only weakly,
 * so the group's event does not keep the row alive; once the row has been collected the handler
 * removes itself on the next event. Each change in the parent group raises a notification for
 * Index.
 */
using System;
using BoardUtilities;
using BoardUtilities.Globalization;
using BoardBaseClasses;

namespace BoardSharedStructures.Grouping
{
    public class TreeListViewItemContainer : BoardBindableClass, ITreeListViewItemContainer
    {
        /// <summary>
        /// Depth in the flat view; 0 for top-level rows, one more per nesting.
        /// </summary>
        private int _level;
        private ITreeListViewItem _data;
        private ITreeListViewGroupBase _collectionContainer;
        private System.Collections.Specialized.NotifyCollectionChangedEventHandler _weakHandler;
        /// <summary>
        /// Rows start expanded.
        /// </summary>
        private bool _isExpanded = true;
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                // Notifies on every set, even when the value is unchanged.
                NotifyPropertyChanged("IsExpanded");
            }
        }

        public int Level
        {
            get { return _level; }
        }

        public ITreeListViewGroupBase Parent
        {
            get { return _collectionContainer; }
        }

        public ITreeListViewItem Data
        {
            get { return _data; }
        }

        public TreeListViewItemContainer()
        {
        }

        public TreeListViewItemContainer(ITreeListViewGroupBase collectionContainer, ITreeListViewItem data, int level)
        {
            _collectionContainer = collectionContainer;
            if (_collectionContainer != null)
            {
                var weakSelf = new WeakReference(this);
                var container = _collectionContainer;
                // Declared as null first so the lambda can refer to itself when it unsubscribes.
                System.Collections.Specialized.NotifyCollectionChangedEventHandler handler = null;
                handler = (sender, e) =>
                {
                    var self = weakSelf.Target as TreeListViewItemContainer;
                    if (self != null)
                    {
                        self._collectionContainer_CollectionChanged(sender, e);
                    }
                    else
                    {
                        container.CollectionChanged -= handler;
                    }
                };
                // Kept so the finalizer can remove exactly this delegate.
                _weakHandler = handler;
                container.CollectionChanged += handler;
            }
            _data = data;
            _level = level;
        }

        ~TreeListViewItemContainer()
        {
            if (_collectionContainer != null)
            {
                _collectionContainer.CollectionChanged -= _weakHandler;
            }
        }
        private void _collectionContainer_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("Index");
        }

        #region ITreeListViewItemContainer Members


        /// <summary>
        /// One-based position of Data in the parent group, -1 without a parent, and 0 when IndexOf
        /// returns -1.
        /// </summary>
        public int Index
        {
            get
            {
                if (_collectionContainer == null)
                {
                    return -1;
                }
                else
                {
                    return _collectionContainer.IndexOf(Data) + 1;
                }

            }
        }

        #endregion
    }
}
