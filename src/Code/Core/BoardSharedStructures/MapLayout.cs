/*
 * Defines two layout types, one that places points on a map and one for charts. Each keeps its
 * settings as block IDs that point into the CoreLayout block dictionary, and resolves those IDs to
 * Block objects only when read, so stale IDs drop out without being deleted. Every setter raises
 * NotifyPropertyChanged for both the ID form and the resolved form of a property, so bound views
 * refresh. Before running, both types return the CoreLayout of a copy made with all blocks
 * visible, and both add their own rules to the consistency check as a lazy list of results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Markup;
using System.Xml.Serialization;
using BoardSharedStructures.BoardBaseClasses;
using BoardSharedStructures.Json;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// Layout that places data points on a map by their coordinates
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class MapLayout : Layout
    {
        public MapLayout()
        {
            CoreLayout.DownTotal = false;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the down-total setting is applied before the
        /// database name is stored.
        /// </summary>
        public MapLayout(string dbName) : this()
        {
            CoreLayout.DatabaseName = dbName;
        }

        /// <summary>
        ///     Perform the check from the upcomming Layout elements and give back the result
        ///     Here we do this specific things:
        ///     Check the columns and rows of the Layout
        /// </summary>
        /// <param name="dataDictionary"></param>
        /// <param name="localizer"></param>
        /// <returns></returns>
        public override IEnumerable<LayoutContainer> CheckSpecificLayoutConsistencyList(DataDictionary dataDictionary,
            IBoardLocalizer localizer)
        {
            // This method is an iterator, so these two statements and all the checks run only when
            // the caller enumerates the result, not when the method is called.
            NotifyPropertyChanged("ValueCube");
            CoreLayout.DownTotal = false;

            // Each failed rule yields its own Incorrect entry and checking goes on. An Ok entry is
            // always added at the end, so with one column and three rows the caller gets
            // Incorrect, Incorrect, Ok.
            if (CoreLayout.ByColIdx.Count > 0)
                yield return new LayoutContainer(LayoutStatus.Incorrect,
                    localizer.BoardLocalize("This layout cannot have columns."));

            if (CoreLayout.ByRowIdx.Count > 2)
                yield return new LayoutContainer(LayoutStatus.Incorrect,
                    localizer.BoardLocalize("This layout cannot have more than two rows."));

            yield return new LayoutContainer(LayoutStatus.Ok);
        }

        #region Specific layout fields
        //
        // MapLayout specific public properties
        //

        private Guid m_coordinatesLongitude_Field;
        /// <summary>
        /// ID to field that holds the value for x coordinates of the point
        /// </summary>
        [BoardSharedStructures.Json.JsonServerSerialize]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid CoordinatesLongitudeFieldID
        {
            get
            {
                return m_coordinatesLongitude_Field;
            }
            set
            {
                m_coordinatesLongitude_Field = value;
                NotifyPropertyChanged("CoordinatesLongitudeFieldID");
                NotifyPropertyChanged("CoordinatesLongitudeField");
            }
        }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block CoordinatesLongitudeField
        {
            get
            {
                // An empty ID means no longitude field is chosen, so null is returned without
                // looking up the dictionary.
                if (CoordinatesLongitudeFieldID == Guid.Empty) return null;

                // If the stored ID no longer names a block in the layout, the getter clears it.
                // That change raises the ID and field change notifications from inside a read.
                if (!CoreLayout.Blocks.ContainsKey(CoordinatesLongitudeFieldID))
                {
                    CoordinatesLongitudeFieldID = Guid.Empty;
                    return null;
                }
                return CoreLayout.Blocks[CoordinatesLongitudeFieldID];
            }
            set
            {
                // Assigning the ID already raises the CoordinatesLongitudeField notification, so
                // this setter raises it a second time.
                if (value == null)
                    CoordinatesLongitudeFieldID = Guid.Empty;
                else
                    CoordinatesLongitudeFieldID = value.ID;

                NotifyPropertyChanged("CoordinatesLongitudeField");
            }
        }

        private Guid m_coordinatesLatitude_Field;
        /// <summary>
        /// ID to field that holds the value for y coordinates of the point
        /// </summary>
        [BoardSharedStructures.Json.JsonServerSerialize]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid CoordinatesLatitudeFieldID
        {
            get
            {
                return m_coordinatesLatitude_Field;
            }
            set
            {
                m_coordinatesLatitude_Field = value;
                NotifyPropertyChanged("CoordinatesLatitudeFieldID");
                NotifyPropertyChanged("CoordinatesLatitudeField");
            }
        }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block CoordinatesLatitudeField
        {
            get
            {
                // Works like the longitude lookup: an empty ID gives null, and an ID missing from
                // CoreLayout.Blocks is reset to Guid.Empty before null is returned.
                if (CoordinatesLatitudeFieldID == Guid.Empty) return null;

                if (!CoreLayout.Blocks.ContainsKey(CoordinatesLatitudeFieldID))
                {
                    CoordinatesLatitudeFieldID = Guid.Empty;
                    return null;
                }

                return CoreLayout.Blocks[CoordinatesLatitudeFieldID];
            }
            set
            {
                if (value == null)
                {
                    CoordinatesLatitudeFieldID = Guid.Empty;
                }
                else
                {
                    CoordinatesLatitudeFieldID = value.ID;
                }
                
                NotifyPropertyChanged("CoordinatesLatitudeField");
            }
        }

        // List for value blocks
        private List<Guid> _valueBlocks;
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [BoardSharedStructures.Json.JsonServerSerialize]
        public List<Guid> ValueBlocksIds
        {
            //Create a new instance if it is null, this helps when important a layout from a version where 
            //ValueBlocks was not defined
            get { return (_valueBlocks ?? (_valueBlocks = new List<Guid>())); } 
            set 
            { 
                _valueBlocks = value;
                NotifyPropertyChanged("ValueBlocksIds");
                NotifyPropertyChanged("ValueBlocks");
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public IEnumerable<Block> ValueBlocks
        {
            get
            {
                // A new deferred query is built on each read and IDs are resolved again each time
                // it is enumerated. IDs that GetBlockByID cannot resolve are skipped but stay in
                // ValueBlocksIds.
                return
                    ValueBlocksIds.Select(x => CoreLayout.GetBlockByID(x))
                                       .Where(x => x != null);
            }
        }

        /// <summary>
        /// It is for the designer and for json serialization
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [BoardSharedStructures.Json.JsonServerIgnore]
        public Guid[] ValueBlocksGuidSerialize
        {
            get
            {
                // Returns a fresh array copy, so changing the returned array does not change the
                // stored list.
                return ValueBlocksIds.ToArray();
            }
            set
            {
                // A null assignment keeps the current list. Any other array is copied into a new
                // list, and ValueBlocksIds then raises its own notifications.
                if (value != null)
                {
                    ValueBlocksIds = new List<Guid>(value);
                }
                NotifyPropertyChanged("ValueBlocksGuidSerialize");
            }
        }

        public void AddValueBlock(Block b)
        {
            // The Contains check stops duplicates. Only ValueBlocks is notified here, not
            // ValueBlocksIds. A null block throws when b.ID is read.
            if (!ValueBlocksIds.Contains(b.ID))
            {
                ValueBlocksIds.Add(b.ID);
                NotifyPropertyChanged("ValueBlocks");
            }
        }

        public void RemoveValueBlock(Block b)
        {
            // Nothing happens when the ID is absent. List.Remove drops only the first match, which
            // is enough because AddValueBlock never stores duplicates.
            if (ValueBlocksIds.Contains(b.ID))
            {
                ValueBlocksIds.Remove(b.ID);
                NotifyPropertyChanged("ValueBlocks");
            }
        }

        // List for color blocks
        private List<Guid> _colorBlocks;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [BoardSharedStructures.Json.JsonServerSerialize]
        [XmlIgnore]
        public List<Guid> ColorBlocksIds
        {
            // Same lazy creation as ValueBlocksIds, so the color list is never null when read.
            get { return (_colorBlocks ?? (_colorBlocks = new List<Guid>())); }
            set
            {
                _colorBlocks = value;
                NotifyPropertyChanged("ColorBlocksIds");
                NotifyPropertyChanged("ColorBlocks");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public IEnumerable<Block> ColorBlocks
        {
            get
            {
                // Color IDs are resolved the same way as value IDs: any ID that GetBlockByID
                // cannot resolve is left out of the result.
                return ColorBlocksIds.Select(x => CoreLayout.GetBlockByID(x))
                                     .Where(x => x != null);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [BoardSharedStructures.Json.JsonServerIgnore]
        public Guid[] ColorBlocksGuidSerialize
        {
            get
            {
                return ColorBlocksIds.ToArray();
            }
            set
            {
                // Ignores null and otherwise replaces the color list with a copy of the array.
                if (value != null)
                {
                    ColorBlocksIds = new List<Guid>(value);
                }
                NotifyPropertyChanged("ColorBlocksGuidSerialize");
            }
        }

        public void AddColorBlock(Block b)
        {
            // Adds the color block only if its ID is not already in the list, so each block
            // appears at most once.
            if (!ColorBlocksIds.Contains(b.ID))
            {
                ColorBlocksIds.Add(b.ID);
                NotifyPropertyChanged("ColorBlocks");
            }
        }

        public void RemoveColorBlock(Block b)
        {
            if (ColorBlocksIds.Contains(b.ID))
            {
                ColorBlocksIds.Remove(b.ID);
                NotifyPropertyChanged("ColorBlocks");
            }
        }
        
        #endregion

        #region Generate layout

        public override CoreLayout GetLayoutToExecute()
        {
            //In MapLayout all field (element) must be always visible;
            return GetLayoutWithAllBlocksVisible(true).CoreLayout;

        }
        #endregion
    }

    /// <summary>
    /// Chart layout with no down or row totals. It holds an ordered list of value blocks, a list of
    /// blocks used as custom series attributes, and one color block ID. CheckLayoutOnOK repairs
    /// these selections against the layout's current blocks.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class NewChartLayout : Layout
    {
        public NewChartLayout()
        {
            CoreLayout.DownTotal = false;
            CoreLayout.RowTotals = false;
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so it sets both total flags itself
        /// along with the database name.
        /// </summary>
        public NewChartLayout(string dbName)
        {
            CoreLayout.DatabaseName = dbName;
            CoreLayout.DownTotal = false;
            CoreLayout.RowTotals = false;
        }

        /// <summary>
        /// Determine if the layout will execute for each block a new layout showing only the
        /// selected block or it will contain all the blocks without spliting per block
        /// </summary>
        bool _singleBlockView = false;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlIgnore]
        [BoardSharedStructures.Json.JsonServerSerialize]
        public bool SingleBlockView
        {
            get { return _singleBlockView; }
            set { _singleBlockView = value; NotifyPropertyChanged("SingleBlockView"); }
        }

        /// <summary>
        /// Determine if the layout will execute for each block a new layout showing
        /// all the blocks tiled in different charts
        /// </summary>
        bool _tiledView = true;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlIgnore]
        [BoardSharedStructures.Json.JsonServerSerialize]
        public bool TiledView
        {
            get { return _tiledView; }
            set { _tiledView = value; NotifyPropertyChanged("TiledView"); }
        }

        // List for value blocks
        List<Guid> _valueBlocks;
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [BoardSharedStructures.Json.JsonServerSerialize]
        public List<Guid> ValueBlocksIds
        {
            //Create a new instance if it is null, this helps when important a layout from a version where 
            //ValueBlocks was not defined
            get { return (_valueBlocks ?? (_valueBlocks = new List<Guid>())); } 
            set 
            { 
                _valueBlocks = value;
                NotifyPropertyChanged("ValueBlocksIds");
                NotifyPropertyChanged("ValueBlocks");
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public IEnumerable<Block> ValueBlocks
        {
            get
            {
                // Unresolvable IDs are left out of this view but stay in ValueBlocksIds, and
                // CheckLayoutOnOK is where stale IDs are removed.
                return
                    ValueBlocksIds.Select(x => CoreLayout.GetBlockByID(x))
                                       .Where(x => x != null);
            }
        }
        /// <summary>
        /// It is for the designer and for json serialization
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [BoardSharedStructures.Json.JsonServerIgnore]
        public Guid[] ValueBlocksGuidSerialize
        {
            get
            {
                return ValueBlocksIds.ToArray();
            }
            set
            {
                if (value != null)
                {
                    ValueBlocksIds = new List<Guid>(value);
                }
                NotifyPropertyChanged("ValueBlocksGuidSerialize");
            }
        }

        /// <summary>
        /// It is for the designer and for json serialization
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [BoardSharedStructures.Json.JsonServerIgnore]
        public Guid[] CustomSeriesAttributesBlockIdsSerialize
        {
            get
            {
                // Reads through the lazy property, so an unset list gives an empty array instead
                // of null.
                return CustomSeriesAttributesBlockIds.ToArray();
            }
            set
            {
                if (value != null)
                {
                    // A null array leaves the current list in place. Only
                    // CustomSeriesAttributesBlockIds is assigned here, and its setter notifies
                    // only its own name.
                    CustomSeriesAttributesBlockIds = new List<Guid>(value);
                }
                NotifyPropertyChanged("CustomSeriesAttributesBlockIdsSerialize");
            }
        }
        List<Guid> _customSeriesAttributesBlockIds;
        [BoardSharedStructures.Json.JsonServerSerialize]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        // List of blocks to use as custom serieas attributes
        public List<Guid> CustomSeriesAttributesBlockIds
        {
            //Create a new instance if it is null, this helps when important a layout from a version where 
            //ValueBlocks was not defined
            get { return (_customSeriesAttributesBlockIds ?? (_customSeriesAttributesBlockIds = new List<Guid>())); }
            set
            {
                _customSeriesAttributesBlockIds = value;
                NotifyPropertyChanged("CustomSeriesAttributesBlockIds");
            }
        }

        /// <summary>
        /// The user only has the option of selecting of one block for the colors.
        /// </summary>
        Block _colorBlock;
        /// <summary>
        /// Unlike the list properties, this ID is not marked XmlIgnore.
        /// </summary>
        Guid _colorBlockId;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [BoardSharedStructures.Json.JsonServerSerialize]
        public Guid ColorBlockId
        {
            get
            {
                return _colorBlockId;
            }
            set
            {
                _colorBlockId = value;
                NotifyPropertyChanged("ColorBlockId");
                NotifyPropertyChanged("ColorBlock");
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block ColorBlock
        {
            get
            { 
                
                // Resolved on each read, so it follows the current block dictionary and gives
                // whatever GetBlockByID returns when the ID is empty or stale.
                return CoreLayout.GetBlockByID(_colorBlockId);
                   
            }
        }

        /// <summary>
        /// Each block added to the layout is also selected as a value block. The duplicate check in
        /// AddValueBlock makes repeated calls harmless.
        /// </summary>
        public override void NewBlockAdded(Block newBlock)
        {
            AddValueBlock(newBlock);
        }

        /// <summary>
        /// On save, it tries to update the selected blocks and colo blocks
        /// with the current ones in the layout if they have been changed
        /// </summary>
        public override void CheckLayoutOnOK()
        {
            // Runs the base checks first, then repairs the value and color selections against the
            // current blocks.
            base.CheckLayoutOnOK();

            // Visible block keys, sorted by Position, are the only IDs a value selection may keep.
            var blockGuids =CoreLayout.Blocks.Where(b => !b.Value.Hidden).OrderBy(b => b.Value.Position).Select(b => b.Key).ToList();
            // Stale IDs are collected into a separate list first because removing items from
            // ValueBlocksIds while a query enumerates it would throw. These direct removals raise
            // no notification.
            var a = ValueBlocksIds.Where(blockId => !blockGuids.Contains(blockId)).ToList();
            foreach (var r in a)
            {
                ValueBlocksIds.Remove(r);
            }

            // If nothing valid is left and the layout has blocks, all visible blocks become value
            // blocks in Position order. For example, with A at position 2, B at 1 and hidden C, a
            // selection of C becomes B, A. If every block is hidden, the new list is empty.
            if (!ValueBlocks.Any() && CoreLayout.Blocks.Any())
            {
                ValueBlocksIds = CoreLayout.Blocks.Where(b => !b.Value.Hidden).OrderBy(b => b.Value.Position).Select(b => b.Key).ToList();
            }

            // When no block has an alert, FirstOrDefault gives a default pair whose Value is null,
            // which the next check depends on. The first match follows dictionary order, not
            // Position.
            var firstAlertBlockOfLayout = CoreLayout.Blocks.FirstOrDefault(block => (block.Value.AlertType != AlertTypeEnum.Off));
            // A color block is picked automatically only when none resolves now, so an existing
            // valid choice is kept.
            if (ColorBlock == null && firstAlertBlockOfLayout.Value != null)
            {
                ColorBlockId = firstAlertBlockOfLayout.Key;
            }

            // A color block whose alert is Off is cleared, so the Off-alert check in
            // CheckSpecificLayoutConsistencyList will not fire after this method.
            if (ColorBlock != null && ColorBlock.AlertType == AlertTypeEnum.Off)
            {
                ColorBlockId = Guid.Empty;
            }

            
        }


        /// <summary>
        ///     Perform the check from the upcomming Layout elements and give back the result
        ///     Here we do this specific things:
        ///     Check the columns and rows of the Layout
        /// </summary>
        /// <param name="dataDictionary"></param>
        /// <param name="localizer"></param>
        /// <returns></returns>
        public override IEnumerable<LayoutContainer> CheckSpecificLayoutConsistencyList(DataDictionary dataDictionary,
            IBoardLocalizer localizer)
        {
            // Lazy like the map check. Each rule that fails adds one Incorrect entry, and an Ok
            // entry always comes last, so a vertical layout with no value blocks gives Incorrect,
            // Incorrect, Ok.
            if (CoreLayout.ByColIdx.Count > 1)
                yield return new LayoutContainer(LayoutStatus.Incorrect,
                    localizer.BoardLocalize("This component doesn't support multiple entities by column."));

            if (CoreLayout.Align == AlignDirection.Vertically)
                yield return new LayoutContainer(LayoutStatus.Incorrect,
                    localizer.BoardLocalize("This component doesn't support vertical layouts."));

            // Counts only value blocks that resolve, so a list holding only stale IDs also fails.
            if (!ValueBlocks.Any())
                yield return new LayoutContainer(LayoutStatus.Incorrect, localizer.BoardLocalize("Layout must have at least one value block."));

            // The message names the block by its Letter and is built from the localized format
            // string with String.Format.
            if (ColorBlock != null && ColorBlock.AlertType == AlertTypeEnum.Off)
                yield return new LayoutContainer(LayoutStatus.Incorrect, String.Format(localizer.BoardLocalize("Block '{0}' has not defined as alert."), ColorBlock.Letter));

            yield return new LayoutContainer(LayoutStatus.Ok);
        }

        public void AddValueBlock(Block b)
        {
            // Exits early for an ID that is already present, so no notifications are raised for a
            // repeat add.
            if (ValueBlocksIds.Contains(b.ID))
                return;

            ValueBlocksIds.Add(b.ID);
            NotifyPropertyChanged("ValueBlocksIds");
            NotifyPropertyChanged("ValueBlocks");
        }

        public void RemoveValueBlock(Block b)
        {
            // Exits when the ID is not selected. Otherwise it removes it and notifies both the ID
            // list and the resolved view.
            if (!ValueBlocksIds.Contains(b.ID))
                return;

            ValueBlocksIds.Remove(b.ID);
            NotifyPropertyChanged("ValueBlocksIds");
            NotifyPropertyChanged("ValueBlocks");
        }

        public override CoreLayout GetLayoutToExecute()
        {
           // Executes a copy made with GetLayoutWithAllBlocksVisible(true), the same way as
           // MapLayout.
           return GetLayoutWithAllBlocksVisible(true).CoreLayout;
        }
    }

}
