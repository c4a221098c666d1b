using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardBaseClasses;
using BoardSilverlightSharedStructures;
using BoardUtilities;
using BoardUtilities.Globalization;

namespace BoardSharedStructures
{
    /// <summary>
    /// Layout Structure
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public class CoreLayout: BoardBindableClass
    {
        /// <summary>
        /// Each setter raises NotifyPropertyChanged for its own name and for the derived properties
        /// that depend on it. Several getters create their collection or object on first read, so
        /// reading can change what gets serialized.
        /// </summary>
        private Guid _LayoutID = System.Guid.Empty;
        private bool _rowTotals = true;

        /// <summary>
        /// Layout Constructor
        /// </summary>
        public CoreLayout()
        {
            // Each new layout gets its own ID; a LayoutID present in deserialized data replaces it
            // through the setter.
            _LayoutID = System.Guid.NewGuid();
        }

        /// <summary>
        /// Layout ID
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember][DefaultValue(true)]
        public Guid LayoutID
        {
            get { return _LayoutID; }
            set
            {
                _LayoutID = value;
                NotifyPropertyChanged("LayoutID");
            }
        }
        /// <summary>
        /// if true Row Totals are displayed
        /// </summary>
        [DefaultValue(true)]
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool RowTotals
        {
            get { return _rowTotals; }
            set
            {
                _rowTotals = value;
                NotifyPropertyChanged("RowTotals");
            }
        }

        #region Database (Legacy)

        private string m_DatabaseName;

        /// <summary>
        /// Database Name
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public string DatabaseName
        {
            get { return m_DatabaseName; }
            set
            {
                // The previous name is kept so the reset runs only when an existing non-empty name
                // changes. The first assignment, including one from deserialization, keeps blocks
                // and entities. Changing "A" to "B", or to null or empty, clears them through
                // DatabaseChanged before the notification below. The comparison is ordinal and
                // case-sensitive.
                string temp = m_DatabaseName;
                m_DatabaseName = value;
                if (!string.IsNullOrEmpty(temp))
                {
                    if (!string.Equals(value, temp))
                    {
                        DatabaseChanged();
                    }
                }
                NotifyPropertyChanged("DatabaseName");
            }
        }

        /// <summary>
        /// Utilized only for loading of saved layouts. Do not use for any other reason
        /// </summary>
        /// <param name="newDb"></param>
        public void SetNewDatabaseWithoutResetting(string newDb)
        {
            // Writes the field directly to bypass the DatabaseName setter, which would call
            // DatabaseChanged and clear blocks, entities, filters and sort. Each block's own
            // DatabaseName is updated to match.
            m_DatabaseName = newDb;
            foreach (Block bl in Blocks.Values)
            {
                bl.DatabaseName = newDb; 
            }
            NotifyPropertyChanged("DatabaseName");
        }
        #endregion

        #region Block methods

        /// <summary>
        /// Get List of blocks to bind to. This means it will always add None and not allow the calling block.
        /// </summary>
        /// <param name="blockToFilter"></param>
        /// <returns></returns>
        public List<Block> GetBlocksToBind(Guid blockToFilter)
        {
            // The "None" entry uses Guid.Empty as its ID, the value the filter and sort properties
            // treat as unset. Its Position of -1 sorts it ahead of any block with a non-negative
            // position. It is created on every call and never added to Blocks.
            List<Block> list =new List<Block>() { new InfocubeBlock() { Position = -1, Heading = Localize.Me("None"), ID = Guid.Empty } };
            list.AddRange(Blocks.Values.Where(b => b.ID != blockToFilter));
            // List.Sort is not stable, so blocks sharing a Position may come back in any order.
            list.Sort(delegate(Block p1, Block p2) { return p1.Position.CompareTo(p2.Position); });
            return list;
        }

        private string _title;

        /// <summary>
        /// Title of the layout
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                NotifyPropertyChanged("Title");
            }
        }


        /// <summary>
        /// Blocks to persist
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DataMember]
        public Block[] BlocksSerialize
        {
            get
            {
                if(_blocks == null)
                {
                    return null;
                }
                Block[] blocks = new Block[_blocks.Count];
                for (int i=0; i< blocks.Length; i++)
                {
                    // Values come out in Guid key order, not by Position, so array order is not
                    // display order.
                    blocks[i] = _blocks.Values[i];
                }
                return blocks;
            }
		
			set
			{
                if (value != null)
                {
                    // Replaces the whole collection; duplicate IDs in the array make
                    // SortedList.Add throw ArgumentException. A null array keeps the current
                    // blocks. Only BlocksSerialize is notified, not Blocks or the display lists.
                    _blocks = new SortedList<Guid, Block>(value.GetLength(0));
                    foreach (Block bl in value)
                    {
                        _blocks.Add(bl.ID, bl);
                    }
                }
                NotifyPropertyChanged("BlocksSerialize");
            }
        }

        private SortedList<Guid, Block> _blocks;

        /// <summary>
        /// Blocks of the layout. 
        /// But Note “If you modify an object retrieved from this property, the change is not reflected in the collection”. 
        /// To modify the collection, you must retrieve the collection object, 
        /// modify it, and then set the collection object (i.e. explicitly setting the Board.Server.LayoutStructure.CoreLayout. Blocks) 
        /// for the element to serialize the revised collection.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SortedList<Guid, Block> Blocks
        {
            get { 
                // Created on first read, so Blocks never returns null, while BlocksSerialize
                // returns null until Blocks has been read or set.
                if (_blocks == null)  
                {
                    _blocks = new SortedList<Guid, Block>();
                }
                return _blocks; 
            }
            set
            {
                _blocks = value;
                NotifyPropertyChanged("Blocks");
                NotifyPropertyChanged("BlocksDisplayTable");
            }
        }

        /// <summary>
        /// Blocks is a plain SortedList and raises no change events. Code that adds, removes or
        /// repositions blocks must call this to refresh bound views. The NoNotify variants of add
        /// and swap let a batch raise it once at the end.
        /// </summary>
        public void NotifyBlocksCollectionChanged()
        {
            NotifyPropertyChanged("Blocks");
            NotifyPropertyChanged("BlocksDisplayTable");
            NotifyPropertyChanged("BlocksDisplaySimple");
            NotifyPropertyChanged("SortBlock");
            NotifyPropertyChanged("FilterABlock");
            NotifyPropertyChanged("FilterBBlock");
        }

        /// <summary>
        /// Blocks sorted by best position to display. a sorted copy of Blocks
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Block> BlocksDisplayTable
        {
            get
            {
                List<Block> list = new List<Block>();

                list.AddRange(Blocks.Values);
                list.Sort(delegate (Block p1, Block p2)
                {
                    return p1.Position.CompareTo(p2.Position);
                });
                // Added after sorting, so the placeholder always comes last. Every read builds a
                // new list and a new placeholder.
                list.Add(new PlaceholderBlock(DatabaseName));
                return list;
            }
        }

        /// <summary>
        /// Blocks sorted by best position to display. a sorted copy of Blocks WITHOUT the placeholder block.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Block> BlocksDisplaySimple
        {
            get
            {
                List<Block> list = new List<Block>();

                list.AddRange(Blocks.Values);
                list.Sort(delegate (Block p1, Block p2)
                {
                    return p1.Position.CompareTo(p2.Position);
                });
                return list;
            }
        }
        #endregion

        private bool _downTotal=true;

        /// <summary>
        /// if true Down Totals are displayed
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DataMember]
		[DefaultValue(true)]
        public bool DownTotal
        {
            get { return _downTotal; }
            set
            {
                _downTotal = value;
                NotifyPropertyChanged("DownTotal");
            }
        }


        private bool _rowShowAll;
        /// <summary>
        /// if true shows all rows
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(false)]
        public bool RowShowAll
        {
            get { return _rowShowAll; }
            set
            {
                _rowShowAll = value;
                NotifyPropertyChanged("RowShowAll");
            }
        }

        private bool _colShowAll = true;
        /// <summary>
        /// if true shows all columns
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(true)]
        public bool ColShowAll
        {
            get { return _colShowAll; }
            set
            {
                _colShowAll = value;
                NotifyPropertyChanged("ColShowAll");
            }
        }

        private CodeDesc _rowShowCodeDesc;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public CodeDesc RowShowCodeDesc
        {
            get { return _rowShowCodeDesc; }
            set
            {
                _rowShowCodeDesc = value;
                NotifyPropertyChanged("RowShowCodeDesc");
            }
        }

        private CodeDesc _colShowCodeDesc;
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CodeDesc ColShowCodeDesc
        {
            get { return _colShowCodeDesc; }
            set
            {
                _colShowCodeDesc = value;
                NotifyPropertyChanged("ColShowCodeDesc");
            }
        }

        private HorizontalAlign _totalsAlign = HorizontalAlign.Right;

        /// <summary>
        /// Alignment of totals
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DataMember]
        [DefaultValue(HorizontalAlign.Right)]
        public HorizontalAlign TotalsAlign
        {
            get { return _totalsAlign; }
            set
            {
                _totalsAlign = value;
                NotifyPropertyChanged("TotalsAlign");
            }
        }

        private AlignDirection _align;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DataMember]
        public AlignDirection Align
        {
            get { return _align; }
            set
            {
                _align = value;
                NotifyPropertyChanged("Align");
            }
        }

        #region Entities

        private List<int> _byRowIdx;

        /// <summary>
        /// List of chosen row entities
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<int> ByRowIdx
        {
            get 
            {
                if (_byRowIdx == null)
                {
                    _byRowIdx = new List<int>();
                }
                return _byRowIdx; 
            }
            set
            {
                _byRowIdx = value;
                NotifyPropertyChanged("ByRowIdx");
            }
        }

        /// <summary>
        /// ByRow for serialization
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlIgnore]
        public int[] ByRowSerialize
        {
            get
            {
                // Returns a copy, so changing the array does not change ByRowIdx. A null array on
                // set is ignored and the current list kept.
                return ByRowIdx.ToArray();
            }

            set
            {
                if (value != null)
                {
                    ByRowIdx = new List<int>(value);
                }
                NotifyPropertyChanged("ByRowSerialize");
            }
        }

        private List<int> _byColIdx;

        /// <summary>
        /// List of chosen column entities
        /// </summary>
        [DataMember]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<int> ByColIdx
        {
            get 
            {
                if (_byColIdx == null)
                {
                    _byColIdx = new List<int>();
                }
                return _byColIdx; 
            }
            set
            {
                _byColIdx = value;
                NotifyPropertyChanged("ByColIdx");
            }
        }

        /// <summary>
        /// ByCol for serialization
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlIgnore]
        public int[] ByColSerialize
        {
            get
            {
                return ByColIdx.ToArray();
            }

            set
            {
                if (value != null)
                {
                    ByColIdx = new List<int>(value);
                }
                NotifyPropertyChanged("ByColSerialize");
            }
        }

        private List<LayoutEntityByPage> _entitiesByPage;

        /// <summary>
        /// List of chosen page entities
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<LayoutEntityByPage> EntitiesByPage
        {
            get 
            {
                if (_entitiesByPage  == null)
                {
                    _entitiesByPage = new List<LayoutEntityByPage>();
                }
                return _entitiesByPage; 
            }
            set
            {
                _entitiesByPage = value;
                NotifyPropertyChanged("EntitiesByPage");
            }
        }

        /// <summary>
        /// ByPage for serialization
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlIgnore]
        public LayoutEntityByPage[] EntitiesByPageSerialize
        {
            get
            {
                return EntitiesByPage.ToArray();
            }

            set
            {
                if (value != null)
                {
                    EntitiesByPage = new List<LayoutEntityByPage>(value);
                }
                NotifyPropertyChanged("EntitiesByPageSerialize");
            }
        }

        public void AddEntityByRow(int entityIdx)
        {
            // No duplicate check: the same index can be added twice, and RemoveEntityByRow then
            // removes only the first occurrence. AllEntities collapses such duplicates; Entities
            // does not.
            ByRowIdx.Add(entityIdx);
            NotifyPropertyChanged("ByRowIdx");
        }

        public void RemoveEntityByRow(Entity e)
        {
            RemoveEntityByRow(e.Idx);
        }

        public void RemoveEntityByRow(int entityIdx)
        {
            if (ByRowIdx.Contains(entityIdx))
            {
                ByRowIdx.Remove(entityIdx);
                NotifyPropertyChanged("ByRowIdx");
            }
        }

        public void ClearRowEntities()
        {
            ByRowIdx.Clear();
            NotifyPropertyChanged("ByRowIdx");
        }

        public void AddEntityByCol(int entityIdx)
        {
            // As with rows, duplicates are accepted and removal takes only the first occurrence.
            ByColIdx.Add(entityIdx);
            NotifyPropertyChanged("ByColIdx");
        }

        public void RemoveEntityByCol(Entity e)
        {
            RemoveEntityByCol(e.Idx);
        }

        public void RemoveEntityByCol(int entityIdx)
        {
            if (ByColIdx.Contains(entityIdx))
            {
                ByColIdx.Remove(entityIdx);
                NotifyPropertyChanged("ByColIdx");
            }
        }

        public void ClearColEntities()
        {
            ByColIdx.Clear();
            NotifyPropertyChanged("ByColIdx");
        }

        public void AddEntityByPage(Entity e)
        {
            AddEntityByPage(e.Idx);
        }

        public void AddEntityByPage(int entityIdx)
        {
            LayoutEntityByPage le = new LayoutEntityByPage(entityIdx);

            // No duplicate check; AddEntityByPage with an index already present adds a second
            // entry.
            EntitiesByPage.Add(le);
            NotifyPropertyChanged("EntitiesByPage");
        }

        public void RemoveEntityByPage(Entity e)
        {
            RemoveEntityByPage(e.Idx);
        }

        public void RemoveEntityByPage(int entityIdx)
        {
            // Only the first entry with this index is removed. If none matches, Remove(null)
            // removes nothing, but the notification is still raised.
            LayoutEntityByPage entityToRemove = null;
            foreach (LayoutEntityByPage le in EntitiesByPage)
            {
                if (le.EntityIdx == entityIdx)
                {
                    entityToRemove = le;
                    break;
                }
            }
            EntitiesByPage.Remove(entityToRemove);
            NotifyPropertyChanged("EntitiesByPage");
        }

        public void ClearPageEntities()
        {
            EntitiesByPage.Clear();
            NotifyPropertyChanged("EntitiesByPage");
        }

        /// <summary>
        /// Return the list of entities on the Layout as a readonly collection
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<int> AllEntities
        {
            get
            {
                // Each index appears once, in first-seen order: rows, then columns, then pages.
                // The Contains calls make this quadratic in the number of entities.
                List<int> allentities = new List<int>();

                foreach (int idx in ByRowIdx)
                {
                    if(!allentities.Contains(idx))
                    {
                        allentities.Add(idx);
                    }
                }
                foreach (int idx in ByColIdx)
                {
                    if (!allentities.Contains(idx)) 
                    {
                        allentities.Add(idx);
                    }
                }
                foreach (LayoutEntityByPage le in EntitiesByPage)
                {
                    if (!allentities.Contains(le.EntityIdx)) 
                    {
                        allentities.Add(le.EntityIdx);
                    }
                }

                return new ReadOnlyCollection<int>(allentities);
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<LayoutEntity> Entities
        {
            get
            {
                // Unlike AllEntities, this keeps duplicates. Page entries are the stored
                // LayoutEntityByPage objects, while row and column entries are new LayoutEntity
                // instances on each read.
                List<LayoutEntity> ent = new List<LayoutEntity>();
                foreach (int idx in ByRowIdx)
                {
                    ent.Add(new LayoutEntity(idx, EntityGroup.ByRow));
                }
                foreach (int idx in ByColIdx)
                {
                    ent.Add(new LayoutEntity(idx, EntityGroup.ByColumn));
                }
                foreach (LayoutEntityByPage lep in EntitiesByPage)
                {
                    ent.Add(lep);
                }
                return new ReadOnlyCollection<LayoutEntity>(ent);
            }
        }
        #endregion

        /// <summary>
        /// Filter A. Only Serialize if defined
        /// </summary>
        public bool ShouldSerializeFilterA()
        {
            // Reading FilterA goes through GetFilter, which appends a LayoutFilter when Filters is
            // empty. This check therefore grows Filters to one entry, and ShouldSerializeFilterB
            // grows it to two.
            return FilterA.ChosenBlock != Guid.Empty;
        }

        #region Filters
        private List<LayoutFilter> _filters;

        /// <summary>
        /// Filters. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public List<LayoutFilter> Filters
        {
            get
            {
                return _filters ?? (_filters = new List<LayoutFilter>());
            }
            set
            {
                _filters = value;
                NotifyPropertyChanged("Filters");
            }
        }

        /// <summary>
        /// Serialize Filters
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public LayoutFilter[] FiltersSerialize
        {
            get
            {
                return Filters.ToArray();
            }

            set
            {
                if (value != null)
                {
                    Filters = new List<LayoutFilter>(value);
                }
                NotifyPropertyChanged("FiltersSerialize");
                NotifyPropertyChanged("Filters");
            }
        }

        /// <summary>
        /// Filter A to be persisted.  Be sure to account for default filter.
        /// Use FilterABlock to access the block, not directly though Filter
        /// </summary>
        [Obsolete("Use Filters instead")]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LayoutFilter FilterA
        {
            get { return GetFilter(0); }
            set
            {
                SetFilter(0, value);
                NotifyPropertyChanged("FilterA");
                NotifyPropertyChanged("FilterAIsSet");
                NotifyPropertyChanged("FilterABlock");
                NotifyPropertyChanged("IsFilterAEnabled");
            }
        }

        /// <summary>
        /// Filter B to be persisted.  Be sure to account for default filter.
        /// Use FilterBBlock to access the block, not directly though Filter
        /// </summary>
        [Obsolete("Use Filters instead")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public LayoutFilter FilterB
        {
            get { return GetFilter(1); }
            set
            {
                SetFilter(1, value);
                NotifyPropertyChanged("FilterB");
                NotifyPropertyChanged("FilterBIsSet");
                NotifyPropertyChanged("FilterBBlock");
                NotifyPropertyChanged("IsFilterBEnabled");
            }
        }

        private LayoutFilter GetFilter(int referToPosition)
        {
            // Pads Filters with new LayoutFilter objects up to and including the requested index,
            // then replaces a null slot. With an empty list and index 1, two filters are added.
            // Every read of FilterA or FilterB can therefore change Filters and what
            // FiltersSerialize returns.
            if(Filters.Count <referToPosition+1)
            {
                int current= Filters.Count;
                for (int i=current; i<= referToPosition; i++)
                {
                    Filters.Add(new LayoutFilter());
                }
            }
            if(Filters[referToPosition]==null)
            {
                Filters[referToPosition]= new LayoutFilter();
            }
            return Filters[referToPosition];
        }

        private void SetFilter(int position, LayoutFilter referToPosition)
        {
            // Called only to make the index exist. The assignment below may store null, which the
            // next read replaces with a fresh LayoutFilter.
            GetFilter(position);
            Filters[position] = referToPosition;
        }
        /// <summary>
        /// FilterA Block reference, may be null
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block FilterABlock
        {
            get
            {
                // A chosen block that is no longer in Blocks is cleared here as a side effect of
                // reading, without raising any notification.
                if (FilterA.ChosenBlock == System.Guid.Empty)
                {
                    return null;
                }
                Block bl;
                Blocks.TryGetValue(FilterA.ChosenBlock, out bl);
                if (bl == null)
                {
                    FilterA.ChosenBlock = System.Guid.Empty;
                }
                return bl;
            }

            set
            {
                // Assigning a block changes only ChosenBlock and keeps the rest of the filter;
                // assigning null goes through LayoutFilter.Reset.
                if (value != null)
                {
                    FilterA.ChosenBlock = value.ID;
                }
                else
                {
                    FilterA.Reset();
                }
                NotifyPropertyChanged("FilterABlock");
                NotifyPropertyChanged("FilterA");
                NotifyPropertyChanged("IsFilterAEnabled");
            }
        }

        /// <summary>
        /// Resets the filter
        /// </summary>
        public void ResetFilterA()
        {
            if (FilterA != null)
            {
                FilterA.Reset();
                NotifyPropertyChanged("FilterA");
                NotifyPropertyChanged("FilterABlock");
                NotifyPropertyChanged("IsFilterAEnabled");
            }
        }

        /// <summary>
        /// If true, Block is not empty
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsFilterAEnabled
        {
            get
            {
                return FilterA != null
                && FilterA.ChosenBlock != Guid.Empty;
            }
        }

        /// <summary>
        /// FilterB Only Serialize if defined
        /// </summary>
        public bool ShouldSerializeFilterB()
        {
            return FilterB.ChosenBlock != Guid.Empty;
        }

        /// <summary>
        /// FilterB Block reference, may be null
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block FilterBBlock
        {
            get
            {
                if (FilterB.ChosenBlock == System.Guid.Empty)
                {
                    return null;
                }
                Block bl;
                Blocks.TryGetValue(FilterB.ChosenBlock, out bl);
                if (bl == null)
                {
                    FilterB.ChosenBlock = System.Guid.Empty;
                }
                return bl;
            }

            set
            {
                if (value != null)
                {
                    FilterB.ChosenBlock = value.ID;
                }
                else
                {
                    FilterB.Reset();
                }
                NotifyPropertyChanged("FilterBBlock");
                NotifyPropertyChanged("FilterB");
                NotifyPropertyChanged("IsFilterBEnabled");
            }
        }

        /// <summary>
        /// Resets the filter
        /// </summary>
        public void ResetFilterB()
        {
            if (FilterB != null)
            {
                FilterB.Reset();
                NotifyPropertyChanged("FilterB");
                NotifyPropertyChanged("FilterBBlock");
                NotifyPropertyChanged("IsFilterBEnabled");
            }
        }

        /// <summary>
        /// If true, Block is not empty
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsFilterBEnabled
        {
            get
            {
                return FilterB != null
                    && FilterB.ChosenBlock != Guid.Empty;
            }
        }

        /// <summary>
        /// LayoutSort Only Serialize if defined
        /// </summary>
        public bool ShouldSerializeSort()
        {
            // Reading Sort creates a LayoutSort when none exists, so after this check _sort is
            // never null.
            return Sort.ChosenBlock != System.Guid.Empty;
        }
        #endregion
        #region sort

        private LayoutSort _sort;

        /// <summary>
        ///  LayoutSort Info. 
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LayoutSort Sort
        {
            get
            {
                return _sort ?? (_sort = new LayoutSort());
            }
            set
            {
                _sort = value;
                NotifyPropertyChanged("Sort");
                NotifyPropertyChanged("SortBlock");
                NotifyPropertyChanged("IsSortEnabled");
            }
        }

        /// <summary>
        /// Sort Block reference, may be null
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block SortBlock
        {
            get
            {
                if (Sort.ChosenBlock == System.Guid.Empty)
                {
                    return null;
                }
                Block bl;
                Blocks.TryGetValue(Sort.ChosenBlock, out bl);
                if (bl == null)
                {
                    Sort.ChosenBlock = System.Guid.Empty;
                }
                return bl;
            }

            set
            {
                if (value != null)
                {
                    Sort.ChosenBlock = value.ID;
                }
                else
                {
                    Sort.Reset();
                }
                NotifyPropertyChanged("SortBlock");
                NotifyPropertyChanged("Sort");
                NotifyPropertyChanged("IsSortEnabled");
            }
        }

        /// <summary>
        /// Resets the data flow offset
        /// </summary>
        public void ResetDataFlowOffset()
        {
            if (IsDataFlowOffsetEnabled)
            {
                // Fields are written directly so the setters do not each raise their own
                // notifications; the full set is raised once below. Nothing happens when the
                // offset is already unset.
                _dynamicOffsetBlockPosition = System.Guid.Empty;
                _dynamicOffsetIsAbsolute = false;
                _dynamicOffsetIsForth = false;

                NotifyPropertyChanged("DynamicOffsetBlock");
                NotifyPropertyChanged("DynamicOffsetBlockPosition");
                NotifyPropertyChanged("DynamicOffsetIsAbsolute");
                NotifyPropertyChanged("DynamicOffsetIsForth");
                NotifyPropertyChanged("IsDataFlowOffsetEnabled");
            }
        }
        /// <summary>
        /// Resets the sort
        /// </summary>
        public void ResetSort()
        {
            if (Sort != null)
            {
                Sort.Reset();
                NotifyPropertyChanged("Sort");
                NotifyPropertyChanged("SortBlock");
                NotifyPropertyChanged("IsSortEnabled");
            }
        }

        /// <summary>
        /// If true, Block is not empty
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsSortEnabled
        {
            get
            {
                // Uses the field, so asking whether sorting is on does not create a LayoutSort.
                // IsFilterAEnabled and IsFilterBEnabled, by contrast, create filters through
                // GetFilter.
                return _sort != null && _sort.ChosenBlock != Guid.Empty;
            }
        }

        /// <summary>
        /// If true, position is not empty
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDataFlowOffsetEnabled
        {
            get
            {
                // Reads the field rather than the property, so this check does not prune a stale
                // ID. It can report true for a removed block until DynamicOffsetBlockPosition is
                // read.
                return _dynamicOffsetBlockPosition != System.Guid.Empty;
            }
        }


        #endregion
        private AndOr _filtersAndOr;

        /// <summary>
        /// For multiple filters, determine the and or operator. The default is or for backward compatibility.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public AndOr FiltersAndOr
        {
            get { return _filtersAndOr; }
            set
            {
                _filtersAndOr = value;
                NotifyPropertyChanged("FiltersAndOr");
            }
        }

        /// <summary>
        /// Determine wether to use And Operator in filtering
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AndFilter
        {
            get
            {
                return FiltersAndOr == AndOr.And;
            }

            set
            {
                // Assigning false changes nothing; only true selects And. OrFilter is not notified
                // here.
                if (value)
                {
                    FiltersAndOr = AndOr.And;
                }
                NotifyPropertyChanged("AndFilter");
            }
        }

        /// <summary>
        /// Determine wether to use Or Operator in filtering
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool OrFilter
        {
            get
            {
                return FiltersAndOr == AndOr.Or;
            }

            set
            {
                // Assigning false changes nothing; only true selects Or. AndFilter is not notified
                // here.
                if (value)
                {
                    FiltersAndOr = AndOr.Or;
                }
                NotifyPropertyChanged("OrFilter");
            }
        }



                /// <summary>
                /// DynamicOffsetIsAbsolute, DynamicOffsetIsForth and DynamicOffsetBlockPosition
                /// carry no [DataMember], so DataContractSerializer leaves them out. They are
                /// public and not [XmlIgnore], so XmlSerializer still writes them.
                /// </summary>
                private bool _dynamicOffsetIsAbsolute;
        
        /// <summary>
        /// indicates whether user needs absolute position referrence
        /// default is false
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(false)]
        public bool DynamicOffsetIsAbsolute
        {
            get { return _dynamicOffsetIsAbsolute; }
            set
            {
                _dynamicOffsetIsAbsolute = value;
                NotifyPropertyChanged("DynamicOffsetIsAbsolute");
            }
        }

        private bool _dynamicOffsetIsForth;
        
        /// <summary>
        /// indicates wether iteration direction is forth
        /// makes no changes, only for helping for set position
        /// default is false
        /// </summary>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool DynamicOffsetIsForth
        {
            get { return _dynamicOffsetIsForth; }
            set
            {
                _dynamicOffsetIsForth = value;
                NotifyPropertyChanged("DynamicOffsetIsForth");
            }
        }
        
        
        /// <summary>
        /// DynamicOffsetBlock reference, may be null
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block DynamicOffsetBlock
        {
            get
            {
                // The property read already clears an ID whose block is gone, so this also returns
                // null in that case.
                if (DynamicOffsetBlockPosition == System.Guid.Empty)
                {
                    return null;
                }
                Block bl;
                Blocks.TryGetValue(DynamicOffsetBlockPosition, out bl);               
                return bl;
            }

            set
            {
                if (value != null)
                {
                    DynamicOffsetBlockPosition = value.ID;
                }
                else
                {
                    // ResetDataFlowOffset also clears DynamicOffsetIsAbsolute and
                    // DynamicOffsetIsForth, so assigning null loses those settings as well.
                    ResetDataFlowOffset();
                }
                NotifyPropertyChanged("DynamicOffsetBlock");                
            }
        }

        /// <summary>
        /// DynamicOffsetBlockPosition Only Serialize if defined
        /// </summary>
        public bool ShouldSerializeDynamicOffsetBlockPosition()
        {
            // Checks the field, not the pruning getter. The value then written comes from the
            // getter, which turns a stale ID into Guid.Empty.
            return _dynamicOffsetBlockPosition != System.Guid.Empty;
        }

        private Guid _dynamicOffsetBlockPosition;
        /// <summary>
        /// Block position that data should go to when complete
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid DynamicOffsetBlockPosition
        {
            get
            {
                // Reading this prunes: if the stored ID is not a key of Blocks, it is reset to
                // Guid.Empty and IsDataFlowOffsetEnabled is notified. The lookup also fails for
                // Guid.Empty itself, so while no offset block is set, every read raises that
                // notification again.
                Block bl;
                Blocks.TryGetValue(_dynamicOffsetBlockPosition, out bl);
                if (bl == null)
                {
                    _dynamicOffsetBlockPosition = System.Guid.Empty;
                    NotifyPropertyChanged("IsDataFlowOffsetEnabled");
                }
                return _dynamicOffsetBlockPosition;
            }
            set
            {                
                _dynamicOffsetBlockPosition = value;

                NotifyPropertyChanged("DynamicOffsetBlockPosition");
                NotifyPropertyChanged("DynamicOffsetBlock");
                NotifyPropertyChanged("IsDataFlowOffsetEnabled");
                
            }
        }
        #region References

        private List<UserSelection> _references;

        /// <summary>
        /// Reference List
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<UserSelection> References
        {
            get
            {
                if (_references == null)
                {
                    _references = new List<UserSelection>();
                }
                return _references;
            }
            set
            {
                _references = value;
                NotifyPropertyChanged("References");
            }
        }

        /// <summary>
        /// References For serialization
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlIgnore]
        public UserSelection[] ReferencesSerialize
        {
            get
            {
                // Returns null, not an empty array, when References has never been read or set,
                // because it checks the field instead of the lazy getter. Setting null clears the
                // list; the References getter then recreates it empty.
                if (_references == null)
                {
                    return null;
                }
                return _references.ToArray();
            }

            set
            {
                if (value == null)
                {
                    _references = null;
                }
                else
                {
                    _references = new List<UserSelection>();
                    for (int i=0; i < value.Length; i++)
                    {
                        _references.Add(value[i]);
                    }
                }
                NotifyPropertyChanged("ReferencesSerialize");
                NotifyPropertyChanged("References");
            }
        }
        #endregion

        #region Selections

        private List<UserSelection> _selections;

        /// <summary>
        /// Selection List
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<UserSelection> Selections
        {
            get
            {
                if (_selections == null)
                {
                    _selections = new List<UserSelection>();
                }
                return _selections;
            }
            set
            {
                _selections = value;
                NotifyPropertyChanged("Selections");
            }
        }

        /// <summary>
        /// Selections For serialization
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlIgnore]
        public UserSelection[] SelectionsSerialize
        {
            get
            {
                // Same rule as ReferencesSerialize: null until Selections is first read or set.
                if (_selections == null)
                {
                    return null;
                }
                return _selections.ToArray();
            }

            set
            {
                if (value == null)
                {
                    _selections = null;
                }
                else
                {
                    _selections = new List<UserSelection>();
                    for (int i = 0; i < value.Length; i++)
                    {
                        _selections.Add(value[i]);
                    }
                }
                NotifyPropertyChanged("SelectionsSerialize");
                NotifyPropertyChanged("Selections");
            }
        }
        #endregion

        private bool _allowLogicChanges = false;
        /// <summary>
        /// Allows user to Change Block Logic
        /// </summary>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public bool AllowLogicChanges
        {
            get { return _allowLogicChanges; }
            set
            {
                _allowLogicChanges = value;
                NotifyPropertyChanged("AllowLogicChanges");
            }
        }

        private bool _AutoAlignCubeVersions = true;
        /// <summary>
        /// AutoAlign Cube Versions
        /// </summary>
        [DataMember]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool AutoAlignCubeVersions
        {
            get { return _AutoAlignCubeVersions; }
            set
            {
                _AutoAlignCubeVersions = value;
                NotifyPropertyChanged("AutoAlignCubeVersions");
            }
        }

        private bool _collapseGrouping;

        /// <summary>
        /// if true display Z Y X after each block
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        [DefaultValue(false)]
        public bool CollapseGrouping
        {
            get { return _collapseGrouping; }
            set
            {
                _collapseGrouping = value;
                NotifyPropertyChanged("CollapseGrouping");
            }
        }


        /// <summary>
        /// Resets both database and blocks for a database change.
        /// </summary>
        public void DatabaseChanged()
        {
            // Clears everything tied to the old database's blocks and entities. The data flow
            // offset is not reset here; with Blocks empty, the next read of
            // DynamicOffsetBlockPosition clears it.
            Blocks.Clear();
            NotifyBlocksCollectionChanged();
            ClearRowEntities();
            ClearColEntities();
            ClearPageEntities();
            ResetFilterA();
            ResetFilterB();
            ResetSort();
        }

        /// <summary>
        /// Removes a block at the specified index in BlocksDisplayTable
        /// </summary>
        /// <param name="pos">position of the block, not the index</param>
        /// <param name="updateAlgorithmVariables">update the corresponding algorithm vars</param>
        public void RemoveBlock(int pos, bool updateAlgorithmVariables)
        {
            if (updateAlgorithmVariables)
            {
                foreach (Guid bi in Blocks.Keys)
                {
                    // The block at pos is skipped because it is removed below. References in other
                    // blocks to its letter are left unchanged, so they end up naming whichever
                    // block moves into pos.
                    if (Blocks[bi].Position != pos)
                    {
                        // Renaming runs upward from pos + 1, so each step only touches letters not
                        // yet rewritten. With pos 1 and four blocks, the letter for position 2
                        // becomes that of 1, then the letter for 3 becomes that of 2. Run
                        // downward, references to the letter of 3 would move twice and land on 1.
                        // Blocks.Count still includes the block being removed, so the highest
                        // letter renamed belongs to position Count - 1.
                        for (int i = pos + 1; i < Blocks.Count; i++)
                        {
                            foreach (DataEntryValidationRule ruleObj in Blocks[bi].ValidationRules)
                            {
                                ruleObj.Rule = LayoutUtils.ReplaceAlgorithmVariables(LayoutUtils.GetLetter(i), LayoutUtils.GetLetter(i-1), ruleObj.Rule, false);
                            }
                        }
                        if (Blocks[bi].IsAlgorithmBlock)
                        {
                            for (int i = pos + 1; i < Blocks.Count; i++)
                            {
                                ((AlgorithmBlock)Blocks[bi]).Algorithm = LayoutUtils.ReplaceAlgorithmVariables(LayoutUtils.GetLetter(i), LayoutUtils.GetLetter(i - 1), ((AlgorithmBlock)Blocks[bi]).Algorithm, false);
								((AlgorithmBlock)Blocks[bi]).ReverseAlgorithm = LayoutUtils.ReplaceAlgorithmVariables(LayoutUtils.GetLetter(i), LayoutUtils.GetLetter(i - 1), ((AlgorithmBlock)Blocks[bi]).ReverseAlgorithm, false);								
                            }
                        }
                    }
                }
            }

            // The block to remove is captured before the shift loop. Afterwards it and the block
            // moved down from pos + 1 both hold Position pos, and GetBlockByPos could return
            // either.
            Block bl = null;
            foreach (Block b in Blocks.Values)
            {
                if (b.Position == pos)
                {
                    bl = b;
                    break;
                }
            }

            //bring blocks after this one back by 1.
            for (int i = pos; i < Blocks.Count; i++)
            {
                // Each block moves from i + 1 into the slot just vacated, so no block is shifted
                // twice. With positions 0..3 and pos 1, the blocks at 2 and 3 end at 1 and 2.
                Block bl2 = GetBlockByPos(i + 1);
                if (bl2 != null)
                {
                    bl2.Position -= 1;
                }
            }

            if (bl != null)
            {
                Blocks.Remove(bl.ID);
                // Filter and sort references to the removed block are cleared through their
                // setters, so the dependent properties are notified. The data flow offset is not
                // cleared here; DynamicOffsetBlockPosition drops the stale ID the next time it is
                // read.
                if (FilterA.ChosenBlock == bl.ID)
                {
                    FilterABlock = null;
                }
                if (FilterB.ChosenBlock == bl.ID)
                {
                    FilterBBlock = null;
                }
                if(Sort.ChosenBlock == bl.ID)
                {
                    SortBlock = null;
                }
            }

            NotifyBlocksCollectionChanged();
        }

        /// <summary>
        /// Return a block by position number. Returns null if no block, better than collection not found exception!
        /// </summary>
        /// <param name="pos">Block position</param>
        /// <returns>block at given position</returns>
        public Block GetBlockByPos(int pos)
        {
            // Linear scan in Guid key order; if two blocks share a position, the one whose ID
            // compares smaller is returned.
            foreach (Block b in Blocks.Values)
            {
                if (b.Position == pos)
                {
                    return b;
                }
            }
            return null;
        }

        public Block GetBlockByLetter(string letter)
        {
            // Throws NullReferenceException for a null letter. Only the argument is trimmed; the
            // match against Letter is exact and case-sensitive.
            letter = letter.Trim();
            foreach (Block b in Blocks.Values)
            {
                if (b.Letter == letter)
                {
                    return b;
                }
            }
            return null;
        }

        /// <summary>
        /// Return a block by id
        /// </summary>
        /// <param name="id">Block ID</param>
        /// <returns>block at given ID</returns>
        public Block GetBlockByID(Guid id)
        {
            Block b;
            Blocks.TryGetValue(id, out b);
            return b;
        }

        /// <summary>
        /// Determines which column a block is in based on LayoutResponse and block id
        /// </summary>
        /// <param name="blockID"></param>
        /// <param name="response"></param>
        /// <returns>-1 if not found</returns>
        public int GetColumnPositionInResult(Guid blockID, LayoutResponse response)
        {
            //see if col is in results
            if (response != null)
            {
                if (response.SpreadColAttributes != null)
                {
                    // Starts at index 1, so column 0 is never matched. The result is the index
                    // into SpreadColAttributes of the first column carrying this block ID.
                    for (int i = 1; i < response.SpreadColAttributes.Length; i++)
                    {
                        global::BoardSharedStructures.SpreadColAttribute attr = response.SpreadColAttributes[i];
                        if (attr.BlockID != Guid.Empty)
                        {
                            if (attr.BlockID == blockID)
                            {
                                return i;
                            }
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds a new block to the layout. If new no updates are made to other blocks.
        /// </summary>
        /// <exception cref="BoardClientException">Occurs if adding a block by sending an occupied block position.</exception>        
        /// <param name="bl">new block to be added</param>
        public void AddBlock(Block bl)
        {
            AddBlockNoNotify(bl);
            NotifyBlocksCollectionChanged();
        }

        /// <summary>
        /// Adds a new block to the layout. If new no updates are made to other blocks.
        /// for subsequent adds call NotifyBlocksCollectionChanged when updates complete
        /// </summary>
        /// <exception cref="BoardClientException">Occurs if adding a block by sending an occupied block position.</exception>        
        /// <param name="bl">new block to be added</param>
        public void AddBlockNoNotify(Block bl)
        {
            // The check is by ID only. A block whose Position is already taken is added without
            // error, leaving two blocks on one position.
            if(Blocks.ContainsKey(bl.ID))
            {
                throw new BoardClientException(Localize.Me("a block with this position already exists."), ExceptionTypeEnum.Recoverable); 
            }       
            Blocks.Add(bl.ID, bl);
        }

        /// <summary>
        /// Swaps the position of two blocks and optionally updates algorithm vars
        /// </summary>
        /// <exception cref="ArgumentException">if position out of range</exception>
        /// <param name="sourcePos">source position</param>
        /// <param name="targetPos">target position</param>
        /// <param name="updateAlgorithmVariables">update the corresponding algorythm vars</param>
        public void SwapBlocks(int sourcePos, int targetPos, bool updateAlgorithmVariables)
        {
            SwapBlocksNoNotify(sourcePos, targetPos, updateAlgorithmVariables);
            NotifyBlocksCollectionChanged();
        }

        /// <summary>
        /// Swaps the position of two blocks and optionally updates algorithm vars
        /// for subsequent swaps call NotifyBlocksCollectionChanged when updates complete
        /// </summary>
        /// <exception cref="ArgumentException">if position out of range</exception>
        /// <param name="sourcePos">source position</param>
        /// <param name="targetPos">target position</param>
        /// <param name="updateAlgorithmVariables">update the corresponding algorythm vars</param>
        public void SwapBlocksNoNotify(int sourcePos, int targetPos, bool updateAlgorithmVariables)
        {
            Block target = GetBlockByPos(targetPos);

            Block source = GetBlockByPos(sourcePos);

            // Both blocks are looked up before either Position changes; otherwise the second
            // lookup would find the block just moved.
            if (source == null || target == null)
            {
                throw new ArgumentException(Localize.Me("SwapBlocks: invalid block position."));
            }            
            
            target.Position = sourcePos;
            source.Position = targetPos;

            if (updateAlgorithmVariables)
            {

                // Letters come from the positions, so references to the two letters are exchanged
                // in every block and follow the blocks to their new positions.
                SwapAlgorithmVars(LayoutUtils.GetLetter(sourcePos), LayoutUtils.GetLetter(targetPos));
            }
        }

        /// <summary>
        /// Swaps algorithm variables in calculation blocks and point and click, doesn't update positions
        /// </summary>
        /// <param name="variableA">a block variable like "A"</param>
        /// <param name="variableB">another block variable like "B"</param>
        public void SwapAlgorithmVars(string variableA, string variableB)
        {
            foreach (Block b in Blocks.Values)
            {
                if (b.IsAlgorithmBlock)
                {
                    AlgorithmBlock ab = (AlgorithmBlock)b;
                    ab.Algorithm = LayoutUtils.ReplaceAlgorithmVariables(variableA, variableB, ab.Algorithm, true);
                    ab.ReverseAlgorithm = LayoutUtils.ReplaceAlgorithmVariables(variableA, variableB, ab.ReverseAlgorithm, true);                  
                }
                foreach (DataEntryValidationRule ruleObj in b.ValidationRules)
                {
                    ruleObj.Rule = LayoutUtils.ReplaceAlgorithmVariables(variableA, variableB, ruleObj.Rule, true);
                }
                
                b.PointAndClickFormula = LayoutUtils.ReplaceAlgorithmVariables(variableA, variableB, b.PointAndClickFormula, true);
                b.PointAndClickTotalFormula = LayoutUtils.ReplaceAlgorithmVariables(variableA, variableB, b.PointAndClickTotalFormula, true);
                foreach (string blockPosition in b.DeepestEntityFormulas.Keys)
                {
                    BoardUtilities.IntStringHashtable formulas = b.DeepestEntityFormulas[int.Parse(blockPosition, System.Globalization.CultureInfo.InvariantCulture)];
                    // Keys are copied to an ArrayList first, so values can be reassigned without
                    // altering the collection being enumerated. Keys are strings holding integers,
                    // parsed with the invariant culture; a non-numeric key throws FormatException.
                    foreach (string f in new System.Collections.ArrayList(formulas.Keys))
                    {
                        formulas[int.Parse(f, System.Globalization.CultureInfo.InvariantCulture)] = LayoutUtils.ReplaceAlgorithmVariables(variableA, variableB, formulas[int.Parse(f, System.Globalization.CultureInfo.InvariantCulture)], true);
                    }
                }
            }
        }

        /// <summary>
        /// Force a notify on the property
        /// </summary>
        /// <param name="propertyName">property name to notify</param>
        public void NotifyChanged(string propertyName)
        {
            NotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// Moves a block to a new position not counting the newblock pos
        /// </summary>
        /// <param name="blockId">block guid</param>
        /// <param name="oldPosition">the calculated old positon</param>
        /// <param name="newPosition">the calculated new position</param>
        /// The new block should not be counted as it will not be in the list until later
        public void MoveBlock(Guid blockId, int oldPosition, int newPosition)
        {
            // Throws KeyNotFoundException if the ID is not in Blocks.
            MoveBlock(Blocks[blockId], oldPosition, newPosition);
        }

        /// <summary>
        /// Moves a block to a new position not counting the newblock pos
        /// </summary>
        /// <param name="block">The block to be moved</param>
        /// <param name="oldPosition">the calculated old positon</param>
        /// <param name="newPosition">the calculated new position</param>
        /// The new block should not be counted as it will not be in the list until later
        public void MoveBlock(Block block, int oldPosition, int newPosition)
        {
            // A negative target is ignored rather than rejected.
            if (newPosition < 0)
            {
                return;
            }
            // Moves one step at a time by adjacent swaps, each rewriting algorithm variables.
            // Moving from 1 to 3 swaps 1 with 2, then 2 with 3, so the blocks at 2 and 3 shift
            // down to 1 and 2. No notification is raised; callers call
            // NotifyBlocksCollectionChanged afterwards. An empty position along the path makes
            // SwapBlocksNoNotify throw ArgumentException, with earlier steps already applied.
            if (newPosition > oldPosition)
            {
                for (int i = oldPosition; i < newPosition; i++)
                {
                    SwapBlocksNoNotify(i, i + 1, true);
                }
            }
            else if (newPosition < oldPosition)
            {
                for (int i = oldPosition; i > newPosition; i--)
                {
                    SwapBlocksNoNotify(i, i - 1, true);
                }
            }
        }

        /// <summary>
        /// Returns the list of locking locks
        /// </summary>
        /// <returns></returns>
        public Dictionary<Guid, bool> GetLockingRowTotals()
        {
            Dictionary<Guid, bool> ret = new Dictionary<Guid, bool>();
            foreach (Block bl in Blocks.Values)
            {
                // Only blocks whose lock owner is still in Blocks are listed; TotalLockedByRow
                // decides whether a block counts as a row or column lock. Values are always true,
                // so the dictionary acts as a set of block IDs.
                if (Blocks.ContainsKey(bl.TotalLockedByBlockId))
                {
                    if (bl.TotalLockedByRow)
                    {
                        ret.Add(bl.ID, true);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the list of locking locks
        /// </summary>
        /// <returns></returns>
        public Dictionary<Guid, bool> GetLockingColTotals()
        {
            Dictionary<Guid, bool> ret = new Dictionary<Guid, bool>();
            foreach (Block bl in Blocks.Values)
            {
                if (Blocks.ContainsKey(bl.TotalLockedByBlockId))
                {
                    if (!bl.TotalLockedByRow)
                    {
                        ret.Add(bl.ID, true);
                    }
                }
            }
            return ret;
        }

        #region Master Selection

        /// <summary>
        /// Modifys the layout for a master selection. Does not add if master is already the blocks  amster.
        /// </summary>
        /// <param name="id">block id of bl to modify</param>
        /// <param name="ms">master selection</param>
        /// <param name="layout">layout for bl masterselection reference</param>
        /// <param name="dbname">db of layout</param>
        /// <param name="filters">filters to modify</param>
        /// <param name="cloneLayout">whether to clone the topmost layout</param>
        public static CoreLayout ModifyLayoutForMasterSelection(Guid id, MasterSelection ms, CoreLayout layout, string dbname, ClientFilters filters, bool cloneLayout = true)
        {
            //not a valid masterselection
            if (ms == null || !ms.Database.Equals(dbname) || ms.MasterGuid == id)
            {
                // Returned uncloned even when cloneLayout is true, so callers can get back the
                // instance they passed in.
                return layout;
            }

            //Reset so no other surprises
            foreach (UserSelection us in filters.GetPage(dbname))
            {
                // Clicked is reset on the caller's filters before any cloning, so this change
                // affects the shared ClientFilters whether or not the layout is cloned.
                us.Clicked = PagerActionEnum.None;
            }

            if (cloneLayout)
            {
                // Without the clone, the caller's layout is modified in place. Master page
                // entities are added only when List.Contains, which uses LayoutEntityByPage's
                // Equals, finds no equal entry.
                layout = BoardUtilities.Cloner.Clone<CoreLayout>(layout);
            }

            foreach (LayoutEntityByPage lep in ms.EntitiesByPage)
            {
                if(!layout.EntitiesByPage.Contains(lep))
                {
                    layout.EntitiesByPage.Add(lep);
                }
            }
            return layout;
         }
        #endregion

        #region ATO Tuners

        /// <summary>
        /// Modifys the layout to include tuner selections for tabular layout
        /// </summary>
        /// <param name="layout">layout for bl masterselection reference</param>
        /// <param name="control">ATO Control with tuners</param>
        public static CoreLayout ModifyLayoutForATOTuners(CoreLayout layout, IATOContainedElement control)
        {
            // A null control throws before the container overload is reached.
            return ModifyLayoutForATOTuners(layout, control.GetMyATOContainer());
            
        }


        /// <summary>
        /// Modifys the layout to include tuner selections for tabular layout since other control types may have some tuners set.
        /// </summary>
        /// <param name="layout">layout for bl masterselection reference</param>
        /// <param name="cont">ATO Container with tuners</param>
        public static CoreLayout ModifyLayoutForATOTuners(CoreLayout layout, IATOContainer cont)
        {
            // With no container, the original layout is returned uncloned. Otherwise tuner page
            // entries go into a copy and the caller's layout is left unchanged.
            if (cont != null)
            {
                layout = BoardUtilities.Cloner.Clone<CoreLayout>(layout);
                foreach (ITunerState ts in cont.Tuners)
                {
                    if (ts.IsSet)
                    {
                        Element el = ts.SelectedElement;
                        LayoutEntityByPage le = new LayoutEntityByPage()
                        {
                            CurrentElementDescription = el.Description,
                            CurrentElementIdx = el.Idx,
                            EntityIdx = ts.SelectedEntityIdx,
                            Group = EntityGroup.ByPage
                        };
                        // An entry equal to one already present, by LayoutEntityByPage's Equals,
                        // is not added again.
                        if (!layout.EntitiesByPage.Contains(le))
                        {
                            layout.EntitiesByPage.Add(le);
                        }
                    }
                }
            }
            return layout;
        }
        #endregion
    }
}
