/*
 * Keeps two lists of block ids for a heatmap, value blocks and color blocks, and turns them into
 * live blocks of the CoreLayout on each read, skipping ids that no longer resolve. The Guid array
 * properties carry the ids for XML, and the list properties carry them for JSON server
 * serialization. Confirming the layout prunes value ids to visible blocks and refills them when
 * none are left. The consistency check then requires horizontal alignment and at least one value
 * block. Execution runs a clone with all totals turned off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardBaseClasses;
using BoardSharedStructures.BoardBaseClasses;
using BoardSharedStructures.Json;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// Layout with an Heatmap component.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = Namespaces.LAYOUT_NAMESPACE)]
    [DataContract(Namespace = Namespaces.LAYOUT_NAMESPACE)]
    public class HeatmapLayout : Layout
    {
        /// <summary>
        /// The two view flags have independent setters, so neither one clears the other and both
        /// can be true at once.
        /// </summary>
        private bool _singleBlockView = true;
        private bool _tiledView;
        /// <summary>
        /// Both lists are created lazily by their getters, so code reading through the properties
        /// never sees null, even after a setter stored null.
        /// </summary>
        private List<Guid> _valueBlocks;
        private List<Guid> _colorBlocks;


        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [JsonServerSerialize]
        public bool SingleBlockView
        {
            get => _singleBlockView;
            set
            {
                _singleBlockView = value;
                NotifyPropertyChanged(nameof(SingleBlockView));
            }
        }

        [XmlIgnore]
        [JsonServerSerialize]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool TiledView
        {
            get => _tiledView;
            set
            {
                _tiledView = value;
                NotifyPropertyChanged(nameof(TiledView));
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [JsonServerSerialize]
        public List<Guid> ValueBlocksIds
        {
            get { return _valueBlocks ?? (_valueBlocks = new List<Guid>()); }
            set
            {
                // Stores the caller's list reference itself, so later changes to that list show up
                // here without raising a notification.
                _valueBlocks = value;
                NotifyPropertyChanged(nameof(ValueBlocksIds));
                NotifyPropertyChanged(nameof(ValueBlocks));
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public IEnumerable<Block> ValueBlocks
        {
            get
            {
                // Deferred query that resolves ids again on each enumeration. With ids {A, B} and
                // block B deleted from the layout, it yields only A.
                return from b in this.ValueBlocksIds.Select(x => this.CoreLayout.GetBlockByID(x))
                       where b != null
                       select b;
            }
        }

        /// <summary>
        /// Serializes <see cref="ValueBlocks"/>.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [JsonServerIgnore]
        public Guid[] ValueBlocksGuidSerialize
        {
            // Returns a new array, so editing the returned array leaves the id list unchanged.
            get => this.ValueBlocksIds.ToArray();

            set
            {
                // A null array keeps the current ids, but the change notification is still raised.
                if (value != null)
                {
                    this.ValueBlocksIds = new List<Guid>(value);
                }

                this.NotifyPropertyChanged(nameof(this.ValueBlocksGuidSerialize));
            }
        }

        [XmlIgnore]
        [JsonServerSerialize]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Guid> ColorBlocksIds
        {
            get { return _colorBlocks ?? (_colorBlocks = new List<Guid>()); }
            set
            {
                _colorBlocks = value;
                NotifyPropertyChanged(nameof(ColorBlocksIds));
                NotifyPropertyChanged(nameof(ColorBlocks));
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [JsonServerIgnore]
        [XmlIgnore]
        public IEnumerable<Block> ColorBlocks
        {
            get
            {
                       return from b in this.ColorBlocksIds.Select(x => this.CoreLayout.GetBlockByID(x))
                       where b != null
                       select b;
            }
        }

        /// <summary>
        /// Serializes <see cref="ColorBlocks"/>.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [JsonServerIgnore]
        public Guid[] ColorBlocksGuidSerialize
        {
            get => this.ColorBlocksIds.ToArray();

            set
            {
                if (value != null)
                {
                    this.ColorBlocksIds = new List<Guid>(value);
                }

                this.NotifyPropertyChanged(nameof(this.ColorBlocksGuidSerialize));
            }
        }

        public void AddValueBlock(Block b)
        {
            // The Contains check keeps ids unique: adding the same block twice does nothing the
            // second time and raises no notification. A null block throws when its ID is read.
            if (!this.ValueBlocksIds.Contains(b.ID))
            {
                this.ValueBlocksIds.Add(b.ID);
                this.NotifyPropertyChanged(nameof(this.ValueBlocksIds));
                this.NotifyPropertyChanged(nameof(this.ValueBlocks));
            }
        }

        public void RemoveValueBlock(Block b)
        {
            if (this.ValueBlocksIds.Contains(b.ID))
            {
                this.ValueBlocksIds.Remove(b.ID);
                this.NotifyPropertyChanged(nameof(this.ValueBlocksIds));
                this.NotifyPropertyChanged(nameof(this.ValueBlocks));
            }
        }

        public void AddColorBlock(Block b)
        {
            if (!this.ColorBlocksIds.Contains(b.ID))
            {
                this.ColorBlocksIds.Add(b.ID);
                this.NotifyPropertyChanged(nameof(this.ColorBlocks));
            }
        }

        public void RemoveColorBlock(Block b)
        {
            if (this.ColorBlocksIds.Contains(b.ID))
            {
                this.ColorBlocksIds.Remove(b.ID);
                this.NotifyPropertyChanged(nameof(this.ColorBlocks));
            }
        }

        public HeatmapLayout()
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="HeatmapLayout"/>
        /// </summary>
        /// <param name="dbName">Catalog name</param>
        public HeatmapLayout(string dbName)
        {
            this.CoreLayout.DatabaseName = dbName;
        }

        public override void CheckLayoutOnOK()
        {
            // Base checks run first, before the value ids are compared against the current blocks.
            base.CheckLayoutOnOK();

            // column control
            var blockGuids = this.CoreLayout.Blocks.Where(b => !b.Value.Hidden).OrderBy(b => b.Value.Position).Select(b => b.Key).ToList();

            // Materialized with ToList before removing, because removing from ValueBlocksIds while
            // the Where query still enumerates it would throw InvalidOperationException. These
            // removals raise no notification.
            var toRemove = this.ValueBlocksIds.Where(blockId => !blockGuids.Contains(blockId)).ToList();
            foreach (var g in toRemove)
            {
                this.ValueBlocksIds.Remove(g);
            }

            // Refills the ids only when nothing resolves. Example: blocks A (pos 0, visible), B
            // (pos 1, hidden) and C (pos 2, visible) with value ids {B}: B is pruned, the list
            // becomes empty, and the setter assigns {A, C}. If every block is hidden, the list
            // stays empty.
            if (this.ValueBlocks.Any() == false)
            {
                if (this.CoreLayout.Blocks.Any())
                {
                    this.ValueBlocksIds = (from b in this.CoreLayout.Blocks
                                           where !b.Value.Hidden
                                           orderby b.Value.Position
                        select b.Key).ToList();
                }
            }
        }

        public override IEnumerable<LayoutContainer> CheckSpecificLayoutConsistencyList(DataDictionary dataDictionary, IBoardLocalizer localizer)
        {
            // Checks run in order and the first failure yields a single error and stops. Vertical
            // alignment is therefore reported before a missing value block, and a layout that
            // passes yields one Erase container.
            if (this.CoreLayout.Align == AlignDirection.Vertically)
            {
                yield return new LayoutContainer(LayoutStatus.ExecutionError, localizer.BoardLocalize("This component doesn't support vertical layouts."));
                yield break;
            }

            if (!this.ValueBlocks.Any())
            {
                yield return new LayoutContainer(LayoutStatus.ExecutionError, localizer.BoardLocalize("Layout must have at least one value block."));
                yield break;
            }

            yield return new LayoutContainer(LayoutStatus.Erase);
        }

        public override CoreLayout GetLayoutToExecute()
        {
            // Works on a clone so that switching off the down total and each block's row total
            // does not change the layout being edited.
            var layout = Cloner.Clone(this.CoreLayout);
            layout.DownTotal = false;
            layout.Blocks.Values.ToList().ForEach(b => b.RowTotal = false);
            return layout;
        }
    }
}
