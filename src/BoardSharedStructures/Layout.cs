using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BoardBaseClasses;
using BoardSilverlightSharedStructures;
using BoardUtilities;
using BoardUtilities.Globalization;
using System.Runtime.Serialization;
using BoardSharedStructures.BoardBaseClasses;
using BoardSharedStructures.Json;
using Newtonsoft.Json;

using System.Xml.Serialization;

namespace BoardSharedStructures
{
    // KnownType serves DataContract serialization and XmlInclude serves the XmlSerializer. A new
    // serializable layout subclass needs an entry in both lists.
    [KnownType(typeof(TreemapLayout))]
    [KnownType(typeof(NewChartLayout))]
    [KnownType(typeof(BubbleChartLayout))]
    [KnownType(typeof(DataFlowLayout))]
    [KnownType(typeof(ChartLayout))]
    [KnownType(typeof(CockpitLayout))]
    [KnownType(typeof(DataViewLayout))]
    [KnownType(typeof(ValueControlLayout))]
    [KnownType(typeof(HeatmapLayout))]
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Schemas/")]
    [XmlRoot(Namespace = "http://vendor.example/Schemas/")]
    #region server side includes
    [XmlInclude(typeof(BubbleChartLayout))]
    [XmlInclude(typeof(DataFlowLayout))]
    [XmlInclude(typeof(ChartLayout))]
    [XmlInclude(typeof(CockpitLayout))]
    [XmlInclude(typeof(DataViewLayout))]
    [XmlInclude(typeof(ValueControlLayout))]
    [XmlInclude(typeof(HeatmapLayout))]
    [XmlInclude(typeof(TreemapLayout))]
    [XmlInclude(typeof(NewChartLayout))]

    #endregion
    public abstract class Layout : BoardBindableClass
    {
        /// <summary>
        /// Created empty on first read through their properties, so callers never see null.
        /// </summary>
        List<int> _drillDownVisibleEntitiesIdxInPlayMode;
        List<int> _drillThroughVisibleIdxInPlayMode;
        /// <summary>
        /// Maintains a hash for the view and the -originally compiled- visibility value for the different modes
        /// </summary>
        private DrillDownHashtable m_DrillDownActions;
        private CoreLayout _coreLayout;
        #region Parameter Cubes Ids
        /// <summary>
        /// The Id of the BoardCell parameter cube containing the visibility expression
        /// </summary>
        private Guid _visibilityParameterCube;
        /// <summary>
        /// The Id of the BoardCell parameter cube containing the opacity expression
        /// </summary>
        private Guid _opacityParameterCube;
        /// <summary>
        /// The Id of the BoardCell parameter cube containing the IsEnabled expression
        /// </summary>
        private Guid _enabledParameterCube;
        #endregion

        private bool _isVisibilityInverse;
        private bool _isOpacityInverse;
        private bool _isEnabledInverse;

        #region Parameter Cubes Ids

        /// <summary>
        /// The Id of the BoardCell parameter cube containing the visibility expression
        /// </summary>
        [JsonServerSerialize]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid VisibilityParameterCubeId
        {
            get { return _visibilityParameterCube; }
            // Also raises the derived cube property, so bindings to either one refresh.
            set
            {
                _visibilityParameterCube = value;
                NotifyPropertyChanged("VisibilityParameterCubeId");
                NotifyPropertyChanged("VisibilityParameterCube");
                NotifyPropertyChanged("VisibilityParameterCubeId");
            }
        }

        /// <summary>
        /// Gets the visibility parameter cube itself whe the VisibilityParameterCubeId is not Guid.Empty, null otherwise
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block VisibilityParameterCube
        {
            // Guid.Empty means no cube. An Id with no matching block in CoreLayout.Blocks is reset
            // to Guid.Empty, so reading this property can change the layout and raise
            // PropertyChanged.
            get
            {
                if (VisibilityParameterCubeId == Guid.Empty)
                    return null;
                if (CoreLayout.Blocks.ContainsKey(VisibilityParameterCubeId) == false)
                {
                    VisibilityParameterCubeId = Guid.Empty;
                    return null;
                }
                return CoreLayout.Blocks[VisibilityParameterCubeId];
            }
            set
            {
                // Null clears the Id. A block not in CoreLayout.Blocks is accepted, but it is
                // dropped on the next read.
                if (value == null)
                {
                    VisibilityParameterCubeId = Guid.Empty;
                }
                else
                {
                    VisibilityParameterCubeId = value.ID;
                }

                NotifyPropertyChanged("VisibilityParameterCube");
            }
        }

        /// <summary>
        /// The Id of the BoardCell parameter cube containing the opacity expression
        /// </summary>
        [JsonServerSerialize]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid OpacityParameterCubeId
        {
            get { return _opacityParameterCube; }
            set
            {
                // Same notifications as VisibilityParameterCubeId.
                _opacityParameterCube = value;
                NotifyPropertyChanged("OpacityParameterCubeId");
                NotifyPropertyChanged("OpacityParameterCube");
                NotifyPropertyChanged("OpacityParameterCubeId");
            }
        }


        /// <summary>
        /// Gets the opacity parameter cube itself when the OpacityParameterCubeId is not Guid.Empty, null otherwise
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block OpacityParameterCube
        {
            get
            {
                // Same rules as VisibilityParameterCube: Guid.Empty means none, and an Id with no
                // block is reset on read.
                if (OpacityParameterCubeId == Guid.Empty)
                    return null;
                if (CoreLayout.Blocks.ContainsKey(OpacityParameterCubeId) == false)
                {
                    OpacityParameterCubeId = Guid.Empty;
                    return null;
                }
                return CoreLayout.Blocks[OpacityParameterCubeId];
            }
            set
            {
                if (value == null)
                {
                    OpacityParameterCubeId = Guid.Empty;
                }
                else
                {
                    OpacityParameterCubeId = value.ID;
                }

                NotifyPropertyChanged("OpacityParameterCube");
            }
        }

        /// <summary>
        /// The Id of the BoardCell parameter cube containing the IsEnabled expression
        /// </summary>
        [JsonServerSerialize]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid EnabledParameterCubeId
        {
            get { return _enabledParameterCube; }
            set
            {
                // Same notifications as VisibilityParameterCubeId.
                _enabledParameterCube = value;
                NotifyPropertyChanged("EnabledParameterCubeId");
                NotifyPropertyChanged("EnabledParameterCube");
                NotifyPropertyChanged("EnabledParameterCubeId");
            }
        }

        /// <summary>
        /// Gets the IsEnabled parameter cube itself when the IsEnabledParameterCubeId is not Guid.Empty, null otherwise
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public Block EnabledParameterCube
        {
            get
            {
                // Same rules as VisibilityParameterCube: Guid.Empty means none, and an Id with no
                // block is reset on read.
                if (EnabledParameterCubeId == Guid.Empty)
                    return null;
                if (CoreLayout.Blocks.ContainsKey(EnabledParameterCubeId) == false)
                {
                    EnabledParameterCubeId = Guid.Empty;
                    return null;
                }

                return CoreLayout.Blocks[EnabledParameterCubeId];
            }
            set
            {
                if (value == null)
                {
                    EnabledParameterCubeId = Guid.Empty;
                }
                else
                {
                    EnabledParameterCubeId = value.ID;
                }
                NotifyPropertyChanged("EnabledParameterCube");
            }
        }

        #endregion

        /// <summary>
        /// The backing field is not serialized, so subscribers are not carried along with the
        /// layout.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler StoplightChanged;

        /// <summary>
        /// Controls whether the inverse of the visibility parameter cube should be used
        /// </summary>
        [JsonServerSerialize]
        public bool IsVisibilityInverse
        {
            get { return _isVisibilityInverse; }
            set
            {
                _isVisibilityInverse = value;
                NotifyPropertyChanged("IsVisibilityInverse");
            }
        }

        /// <summary>
        /// Controls whether the inverse of the opacity parameter cube should be used
        /// </summary>
        [JsonServerSerialize]
        public bool IsOpacityInverse
        {
            get { return _isOpacityInverse; }
            set
            {
                _isOpacityInverse = value;
                NotifyPropertyChanged("IsOpacityInverse");
            }
        }

        /// <summary>
        /// Controls whether the inverse of the IsEnabled parameter cube should be used
        /// </summary>
        [JsonServerSerialize]
        public bool IsEnabledInverse
        {
            get { return _isEnabledInverse; }
            set
            {
                _isEnabledInverse = value;
                NotifyPropertyChanged("IsEnabledInverse");
            }
        }

        /// <summary>
        /// Serializers that honour ShouldSerialize methods skip DrillDownActions while it is empty.
        /// Calling this creates the table if it is missing.
        /// </summary>
        public bool ShouldSerializeDrillDownActions()
        {
            return DrillDownActions.Count > 0;
        }

        /// <summary>
        /// maintains the list of Uids for the elements in the view which are visible/enabled
        /// according to the drill down configuration for the current mode and user
        /// this property applies only for play mode
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DataMember]
        public List<int> DrillDownVisibleEntitiesIdxInPlayMode
        {
            // Never null: a missing list is replaced by an empty one on read.
            get { return _drillDownVisibleEntitiesIdxInPlayMode ?? (_drillDownVisibleEntitiesIdxInPlayMode = new List<int>()); }
            set
            {
                // Also notifies the array form, which is derived from this list.
                _drillDownVisibleEntitiesIdxInPlayMode = value;
                NotifyPropertyChanged("DrillDownVisibleEntitiesIdxInPlayMode");
                NotifyPropertyChanged("DrillDownVisibleEntitiesInPlayModeSerialize");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DataMember]
        public List<int> DrillThroughVisibleIdxInPlayMode
        {
            get { return _drillThroughVisibleIdxInPlayMode ?? (_drillThroughVisibleIdxInPlayMode = new List<int>()); }
            set
            {
                _drillThroughVisibleIdxInPlayMode = value;
                NotifyPropertyChanged("DrillThroughVisibleIdxInPlayMode");
                NotifyPropertyChanged("DrillThroughVisibleIdxInPlayModeSerialize");
            }
        }



        /// <summary>
        /// Array view of DrillDownVisibleEntitiesIdxInPlayMode, left out of the server JSON. Each
        /// read returns a new array, so changing that array does not change the layout. A null
        /// value is ignored.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [JsonServerIgnore]
        public int[] DrillDownVisibleEntitiesInPlayModeSerialize
        {
            get { return DrillDownVisibleEntitiesIdxInPlayMode.ToArray(); }
            set
            {
                if (value != null)
                    DrillDownVisibleEntitiesIdxInPlayMode = new List<int>(value);
                NotifyPropertyChanged("DrillDownVisibleEntitiesInPlayModeSerialize");
            }
        }

        /// <summary>
        /// Same rules as DrillDownVisibleEntitiesInPlayModeSerialize, applied to
        /// DrillThroughVisibleIdxInPlayMode.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [JsonServerIgnore]
        public int[] DrillThroughVisibleIdxInPlayModeSerialize
        {
            get { return DrillThroughVisibleIdxInPlayMode.ToArray(); }
            set
            {
                if (value != null)
                    DrillThroughVisibleIdxInPlayMode = new List<int>(value);
                NotifyPropertyChanged("DrillThroughVisibleIdxInPlayModeSerialize");
            }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public DrillDownHashtable DrillDownActions
        {
            // Created empty on first read, so it is never null.
            get { return m_DrillDownActions ?? (m_DrillDownActions = new DrillDownHashtable()); }
            set
            {
                m_DrillDownActions = value;
                NotifyPropertyChanged("DrillDownActions");
            }
        }

     

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CoreLayout CoreLayout
        {
            // Created empty on first read, so the cube lookups above always have Blocks to search.
            get { return _coreLayout ?? (_coreLayout = new CoreLayout()); }
            set
            {
                _coreLayout = value;
                NotifyPropertyChanged("CoreLayout");
            }
        }


        /// <summary>
        /// Configured only when the table has key 0. Reading this creates the table if it is
        /// missing.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDrillDownConfigured => DrillDownActions.ContainsKey(0);


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public bool IsExcelLayout { get { return this is ExcelLayout; } }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDataViewLayout { get { return this is DataViewLayout; } }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsChartLayout { get { return this is ChartLayout; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public virtual bool IsTileLayout { get { return false; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public virtual bool IsBubbleChartLayout { get { return false; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public virtual bool IsCockpitLayout { get { return false; } }

        /// <summary>
        /// Defaults to true, unlike the other flags, so derived layouts opt out.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public virtual bool IsDynamicOptionLayout { get { return true; } }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsValueControlLayout { get { return false; } }

        /// <summary>
        /// This is only here for XAML binding reasons
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public bool NotIsDataFlowLayout
        {
            get { return !(this is DataFlowLayout); }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDataFlowLayout { get { return this is DataFlowLayout; } }

        /// <summary>
        /// The base layout yields a single Ok entry; overrides may yield several.
        /// </summary>
        public virtual IEnumerable<LayoutContainer> CheckSpecificLayoutConsistencyList(DataDictionary dataDictionary, IBoardLocalizer localizer)
        {
            yield return new LayoutContainer(LayoutStatus.Ok);
        }

        /// <summary>
        /// Only the first entry is returned, checked with the shared localizer.
        /// </summary>
        public LayoutContainer CheckSpecificLayoutConsistency(int rows, int cols, DataDictionary dataDictionary)
        {
            return CheckSpecificLayoutConsistencyList(dataDictionary, Localize.Localizer).First();
        }

        ///<summary>
        /// Called from Board code whenever the layout is OK'd in design mode
        /// </summary>
        public virtual void CheckLayoutOnOK()
        {
            // For each block whose total mode is not Calculated, NoTotal or zero, the mode's
            // description becomes the summary function of both the total and grand total formats.
            // Blocks without a BlockFormat are skipped.
            foreach (var block in CoreLayout.Blocks.Values)
            {
                if (block.TotalMode != TotalModeEnum.Calculated &&
                    block.TotalMode != TotalModeEnum.NoTotal &&
                    (int)block.TotalMode != 0)
                {
                    if (block.BlockFormat != null)
                    {
                        block.BlockFormat.GrandTotalFormat.SummaryFunction = 
                        block.BlockFormat.TotalFormat.SummaryFunction = 
                        EnumUtils.GetDescription(block.TotalMode as Enum);
                    }
                }
            }
        }

        public virtual void ResetSpecificLayout()
        {
        }

        public void NotifyStoplightChanged()
        {
            // Copied to a local so an unsubscribe between the check and the call cannot leave it
            // null.
            var handler = StoplightChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns the last row entity or the last column entity if the last row one isn't defined
        /// </summary>
        /// <returns>the row format</returns>
        public SelectedRowFormatter GetDefaultRowFormatter(DataDictionary dd)
        {
            // Uses the default formatter of the last row entity, otherwise that of the last column
            // entity. It qualifies only when it is set on the entity and also listed in that
            // entity's row formats; otherwise the result is null. An empty axis gives index 0 from
            // LastOrDefault, which is then looked up like any other index.
            SelectedRowFormatter rowFormatter = null;
            int lastRowEntityIdx = CoreLayout.ByRowIdx.LastOrDefault();
            int lastColEntityIdx = CoreLayout.ByColIdx.LastOrDefault();
            //verification that last entity or row contains the default row format
            if (dd.Entities.ContainsKey(lastRowEntityIdx) && dd.Entities[lastRowEntityIdx].DefaultRowFormatter != null &&
          dd.EntityRowFormats.ContainsKey(lastRowEntityIdx) && dd.EntityRowFormats[lastRowEntityIdx].Contains(dd.Entities[lastRowEntityIdx].DefaultRowFormatter))
            {
                rowFormatter = new SelectedRowFormatter(lastRowEntityIdx, dd.Entities[lastRowEntityIdx].DefaultRowFormatter);
            }
            else if (dd.Entities.ContainsKey(lastColEntityIdx) && dd.Entities[lastColEntityIdx].DefaultRowFormatter != null &&
                dd.EntityRowFormats.ContainsKey(lastColEntityIdx) && dd.EntityRowFormats[lastColEntityIdx].Contains(dd.Entities[lastColEntityIdx].DefaultRowFormatter))
            {
                rowFormatter = new SelectedRowFormatter(lastColEntityIdx, dd.Entities[lastColEntityIdx].DefaultRowFormatter);
            }
            return rowFormatter;
        }

        /// <summary>
        /// If the layout benefits from having block roles then to restore them from a polymorphic target layout
        /// </summary>
        /// <param name="target"></param>
        public virtual void ApplyBlockRoles(CoreLayout target)
        {
        }

        /// <summary>
        /// If the layout benefits from having block roles then to set them from a polymorphic source layout
        /// </summary>
        /// <param name="source"></param>
        public virtual void LoadBlockRoles(CoreLayout source)
        {
        }

        /// <summary>
        /// Called when a new block is added to the layout; derived layouts may populate its fields
        /// </summary>
        /// <param name="newBlock"></param>
        public virtual void NewBlockAdded(Block newBlock)
        {
        }

        /// <summary>
        /// It might be that for certain layouts the core layout reflects an intermediate -quasi- temporary status which is exchanged
        /// with another component, e.g. in dataview this become a tree of layouts
        /// </summary>
        /// <returns></returns>
        public virtual CoreLayout GetLayoutToExecute()
        {
            // The base layout executes its CoreLayout as is.
            return CoreLayout;
        }

        public Layout GetLayoutWithAllBlocksVisible(bool cloneLayout = true)
        {
            // Acts only when some block is hidden; otherwise this layout is returned uncloned,
            // whatever cloneLayout says. With cloneLayout false, the blocks of this layout are
            // unhidden in place.
            if (CoreLayout.Blocks.Values.Any(b => b.Hidden))
            {
                var clonedLayout = (cloneLayout)? Cloner.Clone(this): this;
                foreach (var block in clonedLayout.CoreLayout.Blocks.Values)
                {
                    block.Hidden = false;
                }
                return clonedLayout;
            }
            return this;
        }


    } //end Class layout
}
