/*
 * Holds the settings of a data-view layout on top of the base Layout. These are the blocks that
 * must exist for thumbnails, per-block appearance and drill actions, the row formatter, and the
 * insert-new-rows options. Collections are keyed by block Guid or row index and are pruned inside
 * their getters against CoreLayout, so reading BlocksAppearance, BlocksActions, InsertRowBasedOn
 * or BlocksRequiredForThumbnails can drop stale entries and raise change notifications.
 * CheckSpecificLayoutConsistencyList reads those same collections and reports the first rule the
 * layout breaks. Several properties expose one backing field under different names, and their
 * setters raise NotifyPropertyChanged with each of those names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardBaseClasses;
using BoardSharedStructures.BoardBaseClasses;
using BoardUtilities;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using BoardSharedStructures.Json;
using System.Runtime.CompilerServices;

namespace BoardSharedStructures
{
    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class DataViewLayout : Layout
    {

		/// <summary>
		/// Keyed by block Guid string; the BlocksActions getter removes keys whose block is no
		/// longer in CoreLayout.Blocks.
		/// </summary>
		private BoardUtilities.DrillDownHashtable _blocksActions;
        /// <summary>
        /// Single backing field shared by RowFormatter, EntityBasedRowFormatter,
        /// EntityBasedRowFormatterForSerialization and GetEntityBasedRowFormatter, so a write
        /// through any of them replaces what the others read; an EntityIdx of int.MinValue marks a
        /// formatter known only by name.
        /// </summary>
        private SelectedRowFormatter _rowFormatter;
        /// <summary>
        /// After a read through BlocksAppearance, only entries for blocks present in
        /// CoreLayout.Blocks with an appearance other than AsText remain.
        /// </summary>
        private BoardUtilities.GuidBAHashtable _blocksAppearance;
        /// <summary>
        /// Stays null until BlocksIDRequiredForThumbnails is first read, which creates it.
        /// </summary>
        private List<Guid> _blocksRequiredForThumbnails;
       
        /// <summary>
        /// Keys are row indexes stored as invariant-culture strings; entries for rows missing from
        /// CoreLayout.ByRowIdx are removed on read.
        /// </summary>
        private BoardUtilities.IntStringHashtable _insertRowBasedOn;
        private bool _allowInsertNewRows;
        private bool _showListInsteadOfComboInInsertRows;
        private bool _useSparklineColumn;
        private bool _enableNexelWriteInplace;

        /// <summary>
        /// Yields a single result: either the first problem found, as an Error or Warning followed
        /// by yield break, or one OK when every rule passes. Checks run in a fixed order (thumbnail
        /// blocks, then each block, then the column rule), so an earlier failure hides later ones.
        /// Reading the thumbnail, appearance and action collections here also prunes their stale
        /// entries as a side effect.
        /// </summary>
        public override IEnumerable<LayoutContainer> CheckSpecificLayoutConsistencyList(DataDictionary dataDictionary, IBoardLocalizer localizer)
        {
            foreach (Block blockForThumbnails in BlocksRequiredForThumbnails)
            {
                // A block listed for thumbnails must not be hidden.
                if (blockForThumbnails.Hidden)
                {
                    yield return new LayoutContainer(LayoutStatus.Error, string.Format(localizer.BoardLocalize("Block '{0}' can't be hidden and selected in the thumbnails."), blockForThumbnails.Letter));
                    yield break;
                }
            }

            foreach (Block b in CoreLayout.Blocks.Values)
            {
                // Grouping is AllowChanges and (Button appearance, or any drill action); e.g. an
                // editable block with no stored appearance but an entry in BlocksActions fails
                // here.
                if (b.AllowChanges && (BlocksAppearance.ContainsKey(b.ID) && BlocksAppearance[b.ID] == BlockAppearance.Button || BlocksActions.ContainsKey(b.ID)))
                {
                    yield return new LayoutContainer(LayoutStatus.Error, string.Format(localizer.BoardLocalize("Block '{0}' cannot use the option 'Enable Data Entry' if it is drillable."), b.Letter));
                    yield break;
                }
                // Checkbox appearance with vertical alignment gives only a warning, yet still ends
                // the scan.
                if (CoreLayout.Align == AlignDirection.Vertically && BlocksAppearance.ContainsKey(b.ID) && BlocksAppearance[b.ID] == BlockAppearance.Checkbox)
                {
                    yield return new LayoutContainer(LayoutStatus.Warning, string.Format(localizer.BoardLocalize("Block '{0}' cannot be shown as a checkbox if the layout is vertically aligned."), b.Letter));
                    yield break;
                }
                // With row insertion on, a cube block must not be binary, and a visible block must
                // be a cube block with AllowChanges set.
                if (AllowInsertNewRows) 
                { 
                    var bic = b as InfocubeBlock;
                    if ((bic != null) &&( bic.Cube != null) && (bic.Cube.IsBinary()))
                    {
                        yield return new LayoutContainer(LayoutStatus.Error, string.Format(localizer.BoardLocalize("Block '{0}' can't use a binary cube."), b.Letter));
                        yield break;
                    
                    }
                    // Hidden blocks skip this rule, so a hidden non-cube block passes.
                    if (!b.Hidden &&(bic == null || !bic.AllowChanges))
                    {
                        yield return new LayoutContainer(LayoutStatus.Error, string.Format(localizer.BoardLocalize("Block '{0}' must be a cube and 'Enable Data Entry' must be enabled."), b.Letter));
                        yield break;
                    
                    }
                    

                }
            }
            // Reached only after all blocks pass; any entry in CoreLayout.ByColIdx conflicts with
            // row insertion.
            if (AllowInsertNewRows && CoreLayout.ByColIdx.Count>0)
            {
                yield return new LayoutContainer(LayoutStatus.Warning, localizer.BoardLocalize("Layout can't have columns if 'Allow insert new rows' is enabled."));
                yield break;
            }
            yield return new LayoutContainer(LayoutStatus.OK);
        }

		/// <summary>
		/// Write-only and marked Obsolete with error set, so source code cannot call it, though
		/// reflection still can; it wraps a bare name with EntityIdx int.MinValue, which
		/// GetEntityBasedRowFormatter later resolves to an entity.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete("Usare il nuovo row formatter che ha anche una entity", true)]
		[SkipChangeTracking]
		[XmlIgnore]
		public string RowFormatter
        {
            set
            {
                _rowFormatter = new SelectedRowFormatter(Int32.MinValue, value);
            }
        }

        /// <summary>
        /// Follows the ShouldSerialize naming pattern; a formatter whose entity index is zero or
        /// below, including the int.MinValue marker, is left out.
        /// </summary>
        public bool ShouldSerializeEntityBasedRowFormatterForSerialization()
		{
			return _rowFormatter != null && _rowFormatter.EntityIdx > 0;
		}

		/// <summary>
		/// Raises both property names because EntityBasedRowFormatter writes the same field.
		/// </summary>
		[JsonServerSerialize]
		public SelectedRowFormatter EntityBasedRowFormatterForSerialization
        {
            get { return _rowFormatter; }
            set
            {
                _rowFormatter = value;
                NotifyPropertyChanged("EntityBasedRowFormatterForSerialization");
                NotifyPropertyChanged("EntityBasedRowFormatter");
            }
        }

		/// <summary>
		/// Write-only; reading goes through GetEntityBasedRowFormatter, which needs a
		/// DataDictionary to validate the value.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		[SkipChangeTracking]	
		public SelectedRowFormatter EntityBasedRowFormatter
        {
            set
            {
                _rowFormatter = value;
                NotifyPropertyChanged("EntityBasedRowFormatter");
            }
        }

        /// <summary>
        /// Resolves and validates the stored formatter against dd and writes the outcome back into
        /// _rowFormatter, so the change persists for later reads and serialization; no notification
        /// is raised for that write.
        /// </summary>
        public SelectedRowFormatter GetEntityBasedRowFormatter(DataDictionary dd)
        {
            if (_rowFormatter != null)
            {
                // A name-only formatter takes the first entity, in dd.EntityRowFormats key order,
                // whose list contains the name; e.g. a name listed under entity 4 becomes (4,
                // name).
                if (_rowFormatter.EntityIdx == int.MinValue)
                {
                    foreach (var entityIdx in dd.EntityRowFormats.Keys)
                    {
                        var found = false;
                        foreach (var rf in dd.EntityRowFormats[entityIdx])
                        {
                            if (_rowFormatter.Name == rf)
                            {
                                _rowFormatter = new SelectedRowFormatter(entityIdx, rf);
                                found = true;
                                break;
                            }
                        }
                        // Ends the outer loop as well once a match is found.
                        if (found) break;
                    }
                }

                // Kept only if dd knows the entity and that entity's row-format list contains the
                // name; otherwise the formatter is cleared to null.
                if (!(dd.Entities.ContainsKey(_rowFormatter.EntityIdx) && dd.EntityRowFormats.ContainsKey(_rowFormatter.EntityIdx) && dd.EntityRowFormats[_rowFormatter.EntityIdx].Contains(_rowFormatter.Name)))
            {
               _rowFormatter = null;
            }
            }
            return _rowFormatter; 
        }
        /// <summary>
        /// Adds the id once; a repeated call changes nothing and raises no notification.
        /// </summary>
        public void AddBlock(Block b)
        {
            if (!BlocksIDRequiredForThumbnails.Contains(b.ID))
            {
                BlocksIDRequiredForThumbnails.Add(b.ID);
                NotifyPropertyChanged("BlocksRequiredForThumbnails");
            }
        }

        /// <summary>
        /// Removing an id that is not listed changes nothing.
        /// </summary>
        public void RemoveBlock(Guid id)
        {
            if (BlocksIDRequiredForThumbnails.Contains(id))
            {
                BlocksIDRequiredForThumbnails.Remove(id);
                NotifyPropertyChanged("BlocksRequiredForThumbnails");
            }
        }

		/// <summary>
		/// The getter never returns null: it creates and keeps an empty list on first use.
		/// Assigning a list raises both the id-list and block-list names.
		/// </summary>
		[XmlIgnore]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Guid> BlocksIDRequiredForThumbnails
        {
            get { return _blocksRequiredForThumbnails ?? (_blocksRequiredForThumbnails = new List<Guid>()); }
            set
            {
                _blocksRequiredForThumbnails = value;
                NotifyPropertyChanged("BlocksIDRequiredForThumbnails");
                NotifyPropertyChanged("BlocksRequiredForThumbnails");
            }
        }

		/// <summary>
		/// Array form of the thumbnail ids; a null array leaves the list unchanged, but the
		/// notification is still raised.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public Guid[] BlocksGuidRequiredForThumbnailsSerialize
        {
            get
            {
                return BlocksIDRequiredForThumbnails.ToArray();
            }
            set
            {
                if (value != null)
                {
                    BlocksIDRequiredForThumbnails = new List<Guid>(value);
				}
				NotifyPropertyChanged("BlocksGuidRequiredForThumbnailsSerialize");
			}
		}

		/// <summary>
		/// Converts thumbnail ids to and from block Position values by scanning CoreLayout.Blocks.
		/// An id with no matching block adds no position. On set, only the first block with a given
		/// position is taken.
		/// </summary>
		[Obsolete("Do not use position to save a block id", true)]
		[XmlIgnore]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int[] BlocksRequiredForThumbnailsSerialize
        {
            get
            {
                int[] res = new int[BlocksIDRequiredForThumbnails.Count];
                int i = 0;
                foreach (Guid id in BlocksIDRequiredForThumbnails)
                {
                    foreach (var blk in this.CoreLayout.Blocks.Values)
                    {
                        if (blk.ID == id)
                        {
                            res[i] = blk.Position;
                            i++;
                            break;
                        }
                    }
                }
                return res;
            }
            set {
                if (value != null)
                {
                    BlocksIDRequiredForThumbnails.Clear();
                    foreach (int pos in value)
                    {
                        foreach (var blk in this.CoreLayout.Blocks.Values)
                        {
                            if (blk.Position == pos)
                            {
                                BlocksIDRequiredForThumbnails.Add(blk.ID);
                                break;
                            }
                        }
                    }
                 }
                NotifyPropertyChanged("BlocksRequiredForThumbnailsSerialize");
            }
        }

		/// <summary>
		/// Resolves ids to blocks in list order; any id with no block in CoreLayout.Blocks is
		/// removed from the id list and a notification is raised, so a plain read can change state.
		/// </summary>
		[XmlIgnore]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Block> BlocksRequiredForThumbnails
        {
            get 
            {
                var res = new List<Block>(BlocksIDRequiredForThumbnails.Count);
                var blkToRemove = new List<Guid>();
                foreach (Guid id in BlocksIDRequiredForThumbnails)
                {
                    if (this.CoreLayout.Blocks.ContainsKey(id))
                    {
                        res.Add(this.CoreLayout.Blocks[id]);
                    }
                    else
                    {
                        // Removals are collected first because the id list is being enumerated.
                        blkToRemove.Add(id);
                    }
                }
                if (blkToRemove.Count > 0)
                {
                    foreach (Guid blkRemove in blkToRemove)
                    {  
                        BlocksIDRequiredForThumbnails.Remove(blkRemove);
                    }
                    NotifyPropertyChanged("BlocksRequiredForThumbnails");

                }
                return res;
            }
            // Null keeps the current ids; any list replaces them with its blocks' ids, duplicates
            // included.
            set {
                if (value != null)
                {
                    BlocksIDRequiredForThumbnails.Clear();
                    foreach (Block b in value)
                    {
                        BlocksIDRequiredForThumbnails.Add(b.ID);
                    }
                }
                NotifyPropertyChanged("BlocksRequiredForThumbnails");
            }
        }

        public DataViewLayout()
            : base()
        {

        }
        /// <summary>
        /// Relies on the base constructor having created CoreLayout.
        /// </summary>
        public DataViewLayout(string dbName)
            : base()
        {
            this.CoreLayout.DatabaseName = dbName;
        }

		[DataMember]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public IntStringHashtable InsertRowBasedOn
        {
            get 
            { 
                if (_insertRowBasedOn == null) 
                {
                    _insertRowBasedOn = new IntStringHashtable();
                }
                // Keys are parsed back to int to compare them with CoreLayout.ByRowIdx; e.g. key
                // "7" is dropped when row 7 is no longer in ByRowIdx.
                var rowsDeleted = 
                    from sk in _insertRowBasedOn.Keys.Cast<string>()
                    select int.Parse(sk) into k
                    where !CoreLayout.ByRowIdx.Contains(k)
                    select k;
                // ToList runs the query before removal, so the table's keys are not enumerated
                // while they change.
                foreach (var k in rowsDeleted.ToList())
                {
                    _insertRowBasedOn.Remove(k);
                }
                return _insertRowBasedOn; 
            }
            set { 
                _insertRowBasedOn = value;
                NotifyPropertyChanged("InsertRowBasedOn");
            }
        }

        /// <summary>
        /// Goes through the pruning getter, so a table holding only stale or AsText entries is not
        /// serialized.
        /// </summary>
        public bool ShouldSerializeBlocksAppearance()
        {
            return BlocksAppearance.Count > 0;
        }

		[DataMember]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GuidBAHashtable BlocksAppearance
        {
            get 
            {
                if (_blocksAppearance == null)
                {
                    _blocksAppearance = new GuidBAHashtable();
                }
                // A set, because one key can meet both removal rules.
                var toRemove = new HashSet < Guid>();
                Guid blockId;
                foreach (string strGuid in _blocksAppearance.Keys)
                {
                    blockId = new Guid(strGuid);
                    if (!CoreLayout.Blocks.ContainsKey(blockId))
                    {
                        toRemove.Add(blockId);
                    }
                    // AsText entries are dropped, so only other appearances remain stored.
                    if (_blocksAppearance[blockId] == BlockAppearance.AsText)
                    {
                        toRemove.Add(blockId);
                    }
                }
                foreach (var blkGuid in toRemove)
                {
                    _blocksAppearance.Remove(blkGuid);
                }
                return _blocksAppearance; 
            }
            set { 
                _blocksAppearance = value;
                NotifyPropertyChanged("BlocksAppearance");
            }
        }

        /// <summary>
        /// As with BlocksAppearance, the count is taken after pruning.
        /// </summary>
        public bool ShouldSerializeBlocksActions()
        {
            return BlocksActions.Count > 0;
        }

		[DataMember]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DrillDownHashtable BlocksActions
        {
            get 
            {
                if (_blocksActions == null)
                {
                    _blocksActions = new DrillDownHashtable();
                }
                var toRemove = new List<Guid>();
                Guid blockId;
                foreach (string strGuid in _blocksActions.Keys)
                {
                    blockId = new Guid(strGuid);
                    if (!CoreLayout.Blocks.ContainsKey(blockId))
                    {
                        toRemove.Add(blockId);
                    }
                }
                foreach (var blkGuid in toRemove)
                {
                    _blocksActions.Remove(blkGuid);
                }
                return _blocksActions; 
            }
            set { 
                _blocksActions = value;
                NotifyPropertyChanged("BlocksActions");
            }
        }

		/// <summary>
		/// Turning the option off replaces InsertRowBasedOn with an empty table; turning it on
		/// keeps existing entries.
		/// </summary>
		[JsonServerSerialize]
		public bool AllowInsertNewRows
        {
            get { return _allowInsertNewRows; }
            set {
                _allowInsertNewRows = value;
                if (!value)
                {
                    InsertRowBasedOn = new IntStringHashtable();
                    NotifyPropertyChanged("InsertRowBasedOn");

            }

                NotifyPropertyChanged("AllowInsertNewRows"); }
        }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[JsonServerSerialize]
		[DefaultValue(false)]
		public bool UseSparklineColumn
        {
            get { return _useSparklineColumn; }
            set
            {
                _useSparklineColumn = value;
                NotifyPropertyChanged("UseSparklineColumn");
            }
        }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[JsonServerSerialize]
		[DefaultValue(false)]
		public bool ShowListInsteadOfComboInInsertRows
        {
            get { return _showListInsteadOfComboInInsertRows; }
            set
            {
                _showListInsteadOfComboInInsertRows = value;
                NotifyPropertyChanged("ShowListInsteadOfComboInInsertRows");
            }
        }

		/// <summary>
		/// Always reports OnTopFixed; the setter ignores the value and only raises the
		/// notification.
		/// </summary>
		[Obsolete("Non compatibile con il nuovo Data View", false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		[SkipChangeTracking]
		public InsertRowPosition InsertRowPosition
        {
        
            get { 
                return InsertRowPosition.OnTopFixed;
            }
            set { NotifyPropertyChanged("InsertRowPosition");}
        }

        //valorizzato a true se la griglia gestisce le modifiche in place direttamnte su nexel

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(false)]
        [JsonServerSerialize]
        public bool EnableNexelWriteInplace
        {
            get { return _enableNexelWriteInplace; }
            set
            {
                _enableNexelWriteInplace = value;
                NotifyPropertyChanged("EnableNexelWriteInplace");
            }
        }

        /// <summary>
        /// Executes the CoreLayout of the layout returned by GetLayoutWithAllBlocksVisible(true),
        /// not this layout's own CoreLayout.
        /// </summary>
        public override CoreLayout GetLayoutToExecute()
        {
            return GetLayoutWithAllBlocksVisible(true).CoreLayout;
        }

        /// <summary>
        /// Copies only the two play-mode drill visibility settings from originalLayout and returns
        /// this for chaining.
        /// </summary>
        public DataViewLayout FillFromLayoutForDrill(Layout originalLayout)
        {
            this.DrillDownVisibleEntitiesIdxInPlayMode = originalLayout.DrillDownVisibleEntitiesIdxInPlayMode;
            this.DrillThroughVisibleIdxInPlayMode = originalLayout.DrillThroughVisibleIdxInPlayMode;
            return this;
        }
    }
    /// <summary>
    /// Identifies a row formatter by entity index and name; an EntityIdx of int.MinValue means the
    /// entity is not yet resolved.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]    
    public class SelectedRowFormatter
    {
        public SelectedRowFormatter()
        { 
        }

        public SelectedRowFormatter(int entityIdx, string name)
        {
            EntityIdx = entityIdx;
            Name = name;
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Int32 EntityIdx { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Equal when both Name and EntityIdx match; null or another type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as SelectedRowFormatter;
            return other != null && other.Name == Name && other.EntityIdx == EntityIdx;
        }
    }

}
