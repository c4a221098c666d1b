/*
 * Keeps three views of one item list in step: the backing list, an ObservableCollection built from
 * it on first use, and a flat list of level-tagged containers in which each expanded group row is
 * followed by the rows of its descendants. Edits made through ObservableDataModel are written back
 * into the backing list and the flat list by _observableDataModel_CollectionChanged, then
 * re-raised to CollectionChanged subscribers. Changes inside nested groups arrive through
 * group_CollectionChanged, which patches the rows beneath that group's container. Setting a
 * container's IsExpanded reaches container_PropertyChanged, which adds or drops its child rows.
 * The flat list needs the observable list loaded first, which LoadObservableFlatDataModel makes
 * sure of.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using BoardUtilities;
using BoardUtilities.Globalization;
using System.Collections.Specialized;

namespace BoardSharedStructures.Grouping
{
    /// <summary>
    /// Wraps a list of items and keeps an observable copy of it together with a flat, expandable view of
    /// its groups, forwarding the change notifications of the items and of their nested groups.
    /// </summary>
    public class AdvancedObservableDataModel<CustomItem> : global::BoardBaseClasses.BoardBindableClass, ITreeListViewGroupBase
        where CustomItem : class, ITreeListViewItem
    {
        /// <summary>
        /// Backing list read directly by Count, the indexer and IndexOf, so those work before
        /// either observable view is loaded; it is kept aligned with ObservableDataModel by the
        /// change handler.
        /// </summary>
        private IList<CustomItem> _dataModel;
        /// <summary>
        /// Created on first read of ObservableDataModel; its CollectionChanged handler copies each
        /// edit back into _dataModel.
        /// </summary>
        private ObservableCollection<CustomItem> _observableDataModel;
        /// <summary>
        /// Rows in display order; every row after a container whose Level is greater than the
        /// container's belongs to that container's subtree, and the first row with an equal or
        /// lower Level ends it.
        /// </summary>
        private ObservableCollection<ITreeListViewItemContainer> _observableFlatDataModel;
        private ReadOnlyObservableCollection<ITreeListViewItemContainer> _readOnlyObservableFlatDataModel;
        /// <summary>
        /// Backing delegate of the CollectionChanged event; it is invoked only from
        /// _observableDataModel_CollectionChanged, so subscribers see top-level changes only, not
        /// changes inside nested groups.
        /// </summary>
        private NotifyCollectionChangedEventHandler _collectionChanged;
        public ObservableCollection<CustomItem> ObservableDataModel
        {
            get
            {
                if (_observableDataModel == null)
                {
                    LoadObservableDataModel();
                }
                return _observableDataModel;
            }
        }
        /// <summary>
        /// Reading this also loads ObservableDataModel if needed, and the first read builds every
        /// row with all groups expanded.
        /// </summary>
        public ReadOnlyObservableCollection<ITreeListViewItemContainer> ObservableFlatDataModel
        {
            get
            {
                if (_readOnlyObservableFlatDataModel == null)
                {
                    LoadObservableFlatDataModel();
                }
                return _readOnlyObservableFlatDataModel;
            }
        }

        #region ITreeListViewGroupBase Members

        public int Count
        {
            get { return _dataModel.Count; }
        }

        public ITreeListViewItem this[int index]
        {
            get { return _dataModel[index]; }
        }

        /// <summary>
        /// Returns -1 for any value that is not a CustomItem, null included, since the type test
        /// fails for null.
        /// </summary>
        public int IndexOf(ITreeListViewItem value)
        {
            if (value is CustomItem)
            {
                return _dataModel.IndexOf((CustomItem)value);
            }
            return -1;
        }

        /// <summary>
        /// Goes through ObservableDataModel so the change handler also updates _dataModel and the
        /// flat rows; the first call loads the observable list.
        /// </summary>
        public void RemoveAt(int index)
        {
            ObservableDataModel.RemoveAt(index);
        }

        /// <summary>
        /// Values that are not CustomItem are ignored.
        /// </summary>
        public void Remove(ITreeListViewItem value)
        {
            if (value is CustomItem)
            {
                ObservableDataModel.Remove((CustomItem)value);
            }
        }

        #endregion

        public Type ItemType
        {
            get
            {
                return typeof(CustomItem);
            }
        }

        public AdvancedObservableDataModel()
        {
            _dataModel = new List<CustomItem>();
        }

        /// <summary>
        /// Keeps the caller's list object, so later edits through ObservableDataModel are written
        /// into that same list.
        /// </summary>
        public AdvancedObservableDataModel(IList<CustomItem> dataModel)
        {
            _dataModel = dataModel;
        }

        /// <summary>
        /// Removing before adding leaves exactly one subscription even when a group is hooked
        /// again, because delegates to the same method and target compare equal. Recurses into
        /// nested groups through the indexer.
        /// </summary>
        private void HookItemCollectionChanged(ITreeListViewGroupBase group)
        {
            group.CollectionChanged -= new NotifyCollectionChangedEventHandler(group_CollectionChanged);
            group.CollectionChanged += new NotifyCollectionChangedEventHandler(group_CollectionChanged);
            for (int i = 0; i < group.Count; i++)
            {
                if (group[i] is ITreeListViewGroupBase)
                {
                    HookItemCollectionChanged((ITreeListViewGroupBase)group[i]);
                }
            }
        }

        /// <summary>
        /// Undoes HookItemCollectionChanged for the group and every nested group still reachable
        /// through its indexer.
        /// </summary>
        private void UnHookItemCollectionChanged(ITreeListViewGroupBase group)
        {
            group.CollectionChanged -= new NotifyCollectionChangedEventHandler(group_CollectionChanged);
            for (int i = 0; i < group.Count; i++)
            {
                if (group[i] is ITreeListViewGroupBase)
                {
                    UnHookItemCollectionChanged((ITreeListViewGroupBase)group[i]);
                }
            }
        }

        /// <summary>
        /// Copies each backing item into the observable list and hooks each group among them,
        /// recursively.
        /// </summary>
        private void LoadObservableDataModel()
        {
            if (_observableDataModel == null)
            {
                _observableDataModel = new ObservableCollection<CustomItem>();
            }
            else
            {
                _observableDataModel.Clear();
                _observableDataModel.CollectionChanged -= new NotifyCollectionChangedEventHandler(_observableDataModel_CollectionChanged);
            }
            for (int i = 0; i < _dataModel.Count; i++)
            {
                _observableDataModel.Add(_dataModel[i]);
                if (_dataModel[i] is ITreeListViewGroupBase)
                {
                    HookItemCollectionChanged((ITreeListViewGroupBase)_dataModel[i]);
                }
            }
            // Attached only after the copy; attached earlier, each Add above would be inserted
            // into _dataModel again and duplicate every item.
            _observableDataModel.CollectionChanged += new NotifyCollectionChangedEventHandler(_observableDataModel_CollectionChanged);
        }

        /// <summary>
        /// Adds one level-0 container per top-level item, each followed by its subtree, so rows
        /// come out in depth-first order.
        /// </summary>
        private void LoadObservableFlatDataModel()
        {
            if (_observableDataModel == null)
            {
                LoadObservableDataModel();
            }
            if (_observableFlatDataModel == null)
            {
                _observableFlatDataModel = new ObservableCollection<ITreeListViewItemContainer>();
            }
            else
            {
                _observableFlatDataModel.Clear();
            }
            for (int i = 0; i < _dataModel.Count; i++)
            {
                TreeListViewItemContainer container = new TreeListViewItemContainer(this, _dataModel[i], 0);
                _observableFlatDataModel.Add(container);
                container.PropertyChanged += new PropertyChangedEventHandler(container_PropertyChanged);
                // Called right after the item's row is added, so the child rows are inserted
                // between this item and the next top-level item.
                LoadObservableFlatDataModelChild(_dataModel[i]);
            }

            _readOnlyObservableFlatDataModel = new ReadOnlyObservableCollection<ITreeListViewItemContainer>(_observableFlatDataModel);
        }

        /// <summary>
        /// Expands the group's container, then recurses into each child group, whose container that
        /// expansion has just inserted; since containers start with IsExpanded true, the whole tree
        /// ends up shown.
        /// </summary>
        private void LoadObservableFlatDataModelChild(ITreeListViewItem data)
        {
            if (data is ITreeListViewGroupBase)
            {
                var container = GetTreeListViewItemContainerFromDataForObservableFlatDataModel(data);
                Checkers.CheckNotNull("TreeListViewItemContainer can't be null.");
                ExpandContainer(container);
                foreach (ITreeListViewItem _data in ((ITreeListViewGroupBase)data).ObservableCollection)
                {
                    if (_data is ITreeListViewGroupBase)
                    {
                        HookItemCollectionChanged((ITreeListViewGroupBase)_data);
                        LoadObservableFlatDataModelChild(_data);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the flat list exists and the sending group's container is expanded; a
        /// collapsed group gets fresh rows from ExpandContainer when it is opened again.
        /// </summary>
        private void group_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_observableFlatDataModel != null && sender is ITreeListViewItem)
            {
                TreeListViewItemContainer container = GetTreeListViewItemContainerFromDataForObservableFlatDataModel((ITreeListViewItem)sender);
                if (container != null && container.IsExpanded)
                {
                    // On Reset the rows of any reported old items are removed, each group still
                    // shown below the container is unhooked, and CollapseContainer drops all
                    // descendant rows; the container's IsExpanded is left as it was.
                    if (e.Action == NotifyCollectionChangedAction.Reset)
                    {
                        foreach (ITreeListViewItem _oldItem in e.OldItems ?? new ArrayList())
                        {
                            if (_oldItem is ITreeListViewGroupBase)
                            {
                                UnHookItemCollectionChanged((ITreeListViewGroupBase)_oldItem);
                            }
                            TreeListViewItemContainer _container = GetTreeListViewItemContainerFromDataForObservableFlatDataModel(_oldItem);
                            if (_container != null)
                            {
                                RemoveFromObservableFlatDataModel(_container);
                            }
                        }
                        for (int j = _observableFlatDataModel.IndexOf(container) + 1; j < _observableFlatDataModel.Count && _observableFlatDataModel[j].Level > container.Level; j++)
                        {
                            if (_observableFlatDataModel[j].Data is ITreeListViewGroupBase)
                            {
                                UnHookItemCollectionChanged((ITreeListViewGroupBase)_observableFlatDataModel[j].Data);
                            }
                        }
                        CollapseContainer(container);
                    }
                    else
                    {
                        // Add, Remove, Replace and Move: rows of old items are removed first,
                        // together with their subtrees, then rows for new items are inserted.
                        if (e.OldItems != null)
                        {
                            foreach (ITreeListViewItem _oldItem in e.OldItems)
                            {
                                TreeListViewItemContainer _container = GetTreeListViewItemContainerFromDataForObservableFlatDataModel(_oldItem);
                                _container.PropertyChanged -= new PropertyChangedEventHandler(container_PropertyChanged);
                                RemoveFromObservableFlatDataModel(_container);
                                if (_oldItem is ITreeListViewGroupBase)
                                {
                                    UnHookItemCollectionChanged((ITreeListViewGroupBase)_oldItem);
                                }
                            }
                        }
                        if (e.NewItems != null)
                        {
                            for (int i = 0; i < e.NewItems.Count; i++)
                            {
                                // count is the new item's position among the group's children, and
                                // the scan below turns it into a row index.
                                int count = e.NewStartingIndex + i;
                                int dataIndex = _observableFlatDataModel.IndexOf(container);
                                int insertIndex = dataIndex + 1;
                                // Walks the subtree rows and counts only direct children (Level
                                // one deeper), stopping at the child whose number equals count, so
                                // the new row goes in front of it; skipped is only incremented
                                // when the level test passes. Example: container at row 4 with
                                // Level 0, row 5 child A (Level 1), row 6 grandchild (Level 2),
                                // row 7 child B, row 8 Level 0; with count 1, row 5 makes skipped
                                // 1, row 6 is passed over, row 7 matches, so insertIndex is 7.
                                // With no match the loop ends on the first row past the subtree,
                                // appending there.
                                for (int skipped = 0; insertIndex < _observableFlatDataModel.Count && _observableFlatDataModel[insertIndex].Level > container.Level; insertIndex++)
                                {
                                    if (_observableFlatDataModel[insertIndex].Level == container.Level + 1 && skipped++ == count)
                                    {
                                        break;
                                    }
                                }
                                // The new row's Parent is the sending group and it sits one level
                                // deeper; its own children are not added here.
                                TreeListViewItemContainer _container = new TreeListViewItemContainer(sender as ITreeListViewGroupBase, (ITreeListViewItem)e.NewItems[i], container.Level + 1);
                                _container.PropertyChanged += new PropertyChangedEventHandler(container_PropertyChanged);
                                _observableFlatDataModel.Insert(insertIndex, _container);
                                if (e.NewItems[i] is ITreeListViewGroupBase)
                                {
                                    HookItemCollectionChanged((ITreeListViewGroupBase)e.NewItems[i]);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles edits made through ObservableDataModel and mirrors them into _dataModel and the
        /// flat rows.
        /// </summary>
        private void _observableDataModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (CustomItem _oldItem in _observableDataModel)
                {
                    if (_oldItem is ITreeListViewGroupBase)
                    {
                        UnHookItemCollectionChanged((ITreeListViewGroupBase)_oldItem);
                    }
                }
                // A Reset clears the backing list and, when the flat list exists, unsubscribes
                // from and removes every row.
                _dataModel.Clear();
                if (_observableFlatDataModel != null)
                {
                    foreach (ITreeListViewItemContainer container in _observableFlatDataModel)
                    {
                        container.PropertyChanged -= new PropertyChangedEventHandler(container_PropertyChanged);
                    }
                    _observableFlatDataModel.Clear();
                }
            }
            else
            {
                // A Replace or Move carries both OldItems and NewItems and is handled as a removal
                // followed by an insertion.
                if (e.OldItems != null)
                {
                    foreach (CustomItem _oldItem in e.OldItems)
                    {
                        _dataModel.Remove(_oldItem);
                        if (_observableFlatDataModel != null)
                        {
                            TreeListViewItemContainer container = GetTreeListViewItemContainerFromDataForObservableFlatDataModel(_oldItem);
                            RemoveFromObservableFlatDataModel(container);
                        }
                        var _group = _oldItem as ITreeListViewGroupBase;
                        if (_group != null)
                        {
                            UnHookItemCollectionChanged(_group);
                        }
                    }
                }
                // Inserting at NewStartingIndex + i keeps _dataModel in the same order as the
                // observable list.
                if (e.NewItems != null)
                {
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        int count = e.NewStartingIndex + i;
                        _dataModel.Insert(count, (CustomItem)e.NewItems[i]);
                        if (_observableFlatDataModel != null)
                        {
                            TreeListViewItemContainer container = new TreeListViewItemContainer(this, (CustomItem)e.NewItems[i], 0);
                            container.PropertyChanged += new PropertyChangedEventHandler(container_PropertyChanged);
                            // The new row goes just before the row of the next top-level item,
                            // which lies after any subtree of the previous item. Example:
                            // _dataModel becomes [A, N, B] with N at count 1; 1 < 2, so N's row is
                            // inserted at B's row index. The last item is appended.
                            if (count < _dataModel.Count - 1)
                            {
                                int index = IndexFromDataForObservableFlatDataModel(_dataModel[count + 1]);
                                _observableFlatDataModel.Insert(index, container);
                            }
                            else
                            {
                                _observableFlatDataModel.Add(container);
                            }
                        }
                        if (e.NewItems[i] is ITreeListViewGroupBase)
                        {
                            HookItemCollectionChanged((ITreeListViewGroupBase)e.NewItems[i]);
                        }
                    }
                }
            }
            // Re-raised with this model as sender and the original event arguments.
            if (_collectionChanged != null)
            {
                _collectionChanged(this, e);
            }
        }

        /// <summary>
        /// Every PropertyChanged of a row lands here, including a row's Index notifications; those
        /// are harmless, because expanding an already expanded row and collapsing a row with no
        /// child rows change nothing.
        /// </summary>
        private void container_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TreeListViewItemContainer container = sender as TreeListViewItemContainer;
            if (container != null)
            {
                if (container.IsExpanded)
                {
                    ExpandContainer(container);
                }
                else
                {
                    CollapseContainer(container);
                }
            }
        }

        /// <summary>
        /// Linear search by reference over the flat rows; returns the first match or null.
        /// </summary>
        private TreeListViewItemContainer GetTreeListViewItemContainerFromDataForObservableFlatDataModel(ITreeListViewItem item)
        {
            foreach (TreeListViewItemContainer container in _observableFlatDataModel)
            {
                if (container.Data == item)
                {
                    return container;
                }
            }
            return null;
        }

        private int IndexFromDataForObservableFlatDataModel(ITreeListViewItem item)
        {
            TreeListViewItemContainer container = GetTreeListViewItemContainerFromDataForObservableFlatDataModel(item);
            return _observableFlatDataModel.IndexOf(container);
        }

        /// <summary>
        /// Collapses first so the descendant rows go too, then unsubscribes and removes the row
        /// itself.
        /// </summary>
        private void RemoveFromObservableFlatDataModel(ITreeListViewItemContainer container)
        {
            CollapseContainer(container);
            container.PropertyChanged -= new PropertyChangedEventHandler(container_PropertyChanged);
            _observableFlatDataModel.Remove(container);
        }

        public void CollapseContainer(ITreeListViewItemContainer container)
        {
            // Each RemoveAt shifts the next row into index, so the loop keeps removing at the same
            // position until a row with Level not greater than the container's is reached.
            int index = _observableFlatDataModel.IndexOf(container) + 1;
            while (index < _observableFlatDataModel.Count && _observableFlatDataModel[index].Level > container.Level)
            {
                _observableFlatDataModel[index].PropertyChanged -= new PropertyChangedEventHandler(container_PropertyChanged);
                _observableFlatDataModel.RemoveAt(index);
            }
        }

        /// <summary>
        /// Inserts direct children only, at Level + 1 in the group's order, e.g. a container at row
        /// 3 with two children gets rows 4 and 5.
        /// </summary>
        public void ExpandContainer(ITreeListViewItemContainer container)
        {
            int index = _observableFlatDataModel.IndexOf(container);
            // Nothing is inserted when the next row is already deeper, so calling this on an
            // expanded container adds no duplicate rows.
            if (index == _observableFlatDataModel.Count - 1 || _observableFlatDataModel[index + 1].Level <= container.Level)
            {
                if (container.Data is ITreeListViewGroupBase)
                {
                    var group = (ITreeListViewGroupBase)container.Data;
                    for (int i = 0; i < group.Count; i++)
                    {
                        _observableFlatDataModel.Insert(index + i + 1, new TreeListViewItemContainer(group, group[i], container.Level + 1));
                        _observableFlatDataModel[index + i + 1].PropertyChanged += new PropertyChangedEventHandler(container_PropertyChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the source's data item by removing it from its parent and inserting it again; the
        /// parent's own change handling then updates the rows. Nothing happens when either argument
        /// is null or both are the same.
        /// </summary>
        public void Move(ITreeListViewItemContainer source, ITreeListViewItemContainer destination, bool groupToGroup)
        {
            if (source != null && destination != null && source != destination)
            {
                // The item goes into the destination's parent at the destination's position.
                // Within one parent, removing an earlier source shifts the target: in [A, B, C],
                // moving A to C removes index 0, leaving [B, C], and inserts at 2, giving [B, C,
                // A].
                if (groupToGroup)
                {
                    ITreeListViewItem data = source.Data;
                    int sourcePosition = source.Parent.IndexOf(data);
                    int destinationPosition = destination.Parent.IndexOf(destination.Data);
                    source.Parent.RemoveAt(sourcePosition);
                    destination.Parent.ObservableCollection.Insert(destinationPosition, data);
                }
                else
                {
                    // The item stays in the source's parent and is reinserted at the index that
                    // the destination's parent group has within the source's parent.
                    ITreeListViewItem data = source.Data;
                    int sourcePosition = source.Parent.IndexOf(data);
                    int destinationPosition = source.Parent.IndexOf(destination.Parent);
                    source.Parent.RemoveAt(sourcePosition);
                    source.Parent.ObservableCollection.Insert(destinationPosition, data);
                }
            }
        }
        #region INotifyCollectionChanged Members

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                _collectionChanged += value;
            }
            remove
            {
                _collectionChanged -= value;
            }
        }

        #endregion

        #region ITreeListViewGroupBase Members


        /// <summary>
        /// Exposes the observable list as a non-generic IList; inserts through it go through the
        /// change handler, as Move relies on.
        /// </summary>
        public IList ObservableCollection { get { return ObservableDataModel; } }

        #endregion  
    }
}
