using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using System.ComponentModel;

using System.Runtime.Serialization;


using BoardUtilities;
using BoardUtilities.Globalization;
using BoardSilverlightSharedStructures;
using BoardBaseClasses;
using System.Windows.Markup;

namespace BoardSharedStructures
{
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    //Used for XML
    [XmlInclude(typeof(PlaceholderBlock))]
    [XmlInclude(typeof(EntityBlock))]
    [XmlInclude(typeof(InfocubeBlock))]

    //Used for XML
    [XmlInclude(typeof(AlgorithmBlock))]
    [XmlInclude(typeof(RuleBlock))]
    [XmlInclude(typeof(ExpressionBlock))]
    [XmlInclude(typeof(RankingBlock))]

    //Used for Datacontract
    [KnownType(typeof(PlaceholderBlock))]
    [KnownType(typeof(EntityBlock))]

    [KnownType(typeof(InfocubeBlock))]

    [KnownType(typeof(AlgorithmBlock))]
    [KnownType(typeof(RuleBlock))]
    [KnownType(typeof(ExpressionBlock))]
    [KnownType(typeof(RankingBlock))]

    //Share with Reporting module
    [XmlInclude(typeof(BlockStatisticalFunctionProperties))]
    [KnownType(typeof(BlockStatisticalFunctionProperties))]
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public abstract class Block : global::BoardBaseClasses.BoardBindableClass
    {
        /// <summary>
        /// Returns the element of the given entity in the given database.
        /// </summary>
        public delegate Element GetElementByIdx(string dbName, int entityIdx, int elementIdx);

        private String _databaseName;
        private RowFormat _blockFormat;
        private int _position;

        private int _ruleIdx = 0;

        private bool _ruleOnTotals = false;
        bool m_IsRollupCube = false;
        Guid m_BlockID;

        /// <summary>
        /// Based on principle of reporting, cioè i valori DataEntry sono acquisiti esattamente allo stesso modo dei valori per il reporting
        /// </summary>
        private bool _dataEntryBasedOnPreviousYear = false;
        
        private List<DataEntryValidationRule> m_ValidationRules;

        private bool _validateOnlyChangedValues = false;

        #region DetailedInformation
        string m_DetailedInformations = null;
        #endregion

        [NonSerialized]
        BoardSilverlightSharedStructures.BlockRole m_role;

        BoardUtilities.DeepestEntityHashtable _deepestEntityFormulas; 

        public bool ShouldSerializeDeepestEntityFormulas()
        {
            return DeepestEntityFormulas.Count>0;
        }

        /// <summary>
        /// Key: blockForEntity.Code
        /// Value: Formula
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BoardUtilities.DeepestEntityHashtable DeepestEntityFormulas
        {
            get
            {
                if (_deepestEntityFormulas == null)
                {
                    _deepestEntityFormulas = new BoardUtilities.DeepestEntityHashtable();
                }
                return _deepestEntityFormulas;
            }
            set
            {
                _deepestEntityFormulas = value;
                NotifyPropertyChanged("DeepestEntityFormulas");
            }
        }

        public bool ShouldSerializeDeepestEntityFormulasForDataContract()
        {
            return DeepestEntityFormulas.Count > 0;
        }


        [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("Use only for serialization!", true)]
        [DataMember]
        public GenericSerializableHashtable<string, GenericSerializableHashtable<string, string>> DeepestEntityFormulasForDataContract
        {
            get
            {
                return this.DeepestEntityFormulas.ToGenericSerializableHashtable();
            }
            set
            {
                this.DeepestEntityFormulas = BoardUtilities.DeepestEntityHashtable.FromGenericSerializableHashtable(value);
                NotifyPropertyChanged("DeepestEntityFormulasForDataContract");
            }
        }

        Guid _formulasByBlockId = Guid.Empty;

        public bool ShouldSerializeFormulasByBlockID()
        {
            return ! (_formulasByBlockId == Guid.Empty);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public System.Guid FormulasByBlockID
        {
            get
            {
                return _formulasByBlockId;
            }
            set
            {
                _formulasByBlockId = value;
                NotifyPropertyChanged("FormulasByBlockID");
            }
        }



        [XmlAttribute]
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public System.Guid ID
        {
            get { if (m_BlockID == Guid.Empty) { m_BlockID = Guid.NewGuid(); } return m_BlockID; }
            set { m_BlockID = value; NotifyPropertyChanged("ID"); }
        }
        public override bool Equals(object obj)
        {
            if (obj is Block)
            {
                string str1 = XamlWriter.Save(this);
                string str2 = XamlWriter.Save(obj);
                return (str2 == str1);
            }
            else
            {
                return base.Equals(obj);
            }
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public abstract BoardUtilities.TotalModeEnum[] TotalModes { get; }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public abstract Int32 BlockType { get; }

        /// <summary>
        /// Gets the label of the block. EG: "Entity: Cities". (Used in report administrator block header)
        /// </summary>
        [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public abstract String Label { get; }

        /// <summary>
        /// Gets the label of the block used for debug. (Used in report administrator block header)
        /// </summary>
        [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public abstract String InternalLabel { get; }

        /// <summary>
        /// Gets a string describing the block for the report administrator report property panel.
        /// </summary>
        [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public abstract String BlockTypeDescription { get; }

        /// <summary>
        /// Membri che rispettano la formula deepest entity. Separati dal carattere "," (virgola).
        /// Valori possibili: Membri Regex.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        [SkipChangeTracking]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String PointAndClickFormula { get; set; }

        /// <summary>
        /// Membri che rispettano la formula deepest entity. Separati dal carattere "," (virgola).
        /// Valori possibili: Membri Regex.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        [SkipChangeTracking]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String PointAndClickTotalFormula{ get; set; }

        [XmlAttribute]
        [DataMember]
        [SkipChangeTracking]
        [DefaultValue(PointAndClickMode.None)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PointAndClickMode PointAndClickMode { get; set; }

        /// <summary>
        /// Adds the summary functions : AVG, MAX, MIN and COUNT to the list.
        /// </summary>
        protected void AddSummaryFunctions(List<BoardUtilities.TotalModeEnum> ret)
        {
            ret.AddRange(new BoardUtilities.TotalModeEnum[]{TotalModeEnum.AVG, TotalModeEnum.MAX, TotalModeEnum.MIN, TotalModeEnum.COUNT, TotalModeEnum.STDDEV });
        }

        #region Common Block Properties

        /// <summary>
        /// Assumptions about color, size, font, and the displayed format of the row and its cells
        /// Not used in the Entity/Ragione block
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RowFormat BlockFormat { get { return _blockFormat; } set { _blockFormat = value; NotifyPropertyChanged("BlockFormat"); } }


        /// <summary>
        /// I blocchi presenti nell'ordinamento, sono memorizzati mediante una lettera. Position indica, partendo da A la lettera del computed block appare nell'ordinamento.
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int Position
        {
            set { _position = value; NotifyPropertyChanged("Position"); NotifyPropertyChanged("Letter"); }
            get { return _position; }
        }
        
        
        /// <summary>
        /// Radio button selected foreach entity
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(0)]
        public int RuleIdx
        {
            get { return _ruleIdx; }
            set { _ruleIdx = value; NotifyPropertyChanged("RuleIdx"); }
        }

        /// <summary>
        /// checkbox for compute rule checked/unchecked
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(false)]
        public bool RuleOnTotals
        {
            get { return _ruleOnTotals; }
            set { _ruleOnTotals = value; NotifyPropertyChanged("RuleOnTotals"); }
        }

        /// <summary>
        /// Gets the datalow label: Ex: "A: Entity: Cities".
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual String DataFlowLabel
        {
            get
            {
                return (this.Position >= 0 ? this.Letter + ": " : String.Empty) + this.Label;
            }
        }


        /// <summary>
        /// Ottiene la lettera corrente
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String Letter
        {
            get
            {
                return LayoutUtils.GetLetter(Position);
            }
        }
        
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String DetailedInformations
        {
            get
            {
                return m_DetailedInformations;
            }
            set
            {
                m_DetailedInformations = value;
                NotifyPropertyChanged("DetailedInformations");
            }
        }

        /// <summary>
        /// Refresh Block Detailed Informations for all Blocks
        /// </summary>
        public virtual void RefreshDetailedInformations(CoreLayout layout, GetElementByIdx getElementByIdxDelegate)
        {
            StringBuilder sb = new StringBuilder();
            GetMoreDetailedInformations(sb, layout);
            if (this.Hidden)
            {
                sb.Append("- "); sb.AppendLine(Localize.Me("Hidden"));
            }
            if (this.PreviousYear)
            {
                sb.Append("- "); sb.AppendLine(Localize.Me("Using option: Previous Year"));
            }
            if (this.Function != BlockFunction.Value)
            {
                sb.Append("- "); sb.Append(Localize.Me("Using function: ")); sb.AppendLine(EnumUtils.GetDescription(this.Function));
            }
            if (this.ReferA != null)
            {
                sb.Append("- "); sb.Append(Localize.Me("Refer To: ") + this.ReferA.Extended);
                try
                {
                    Element referElement;
                    referElement = getElementByIdxDelegate(this.DatabaseName, this.ReferA.Idx, this.ReferElemAIdx);
                    if (referElement.Idx > 0)
                    {
                        sb.Append(Localize.Me(string.Format(" ({0})", (this.ReferA.CoreEntity.DescWidth == 0) ? referElement.Code : referElement.Description)));
                    }
                    else
                    {
                        sb.Append(Localize.Me(" (Member not found!)"));
                    }
                }
                catch (System.Exception)
                {
                    sb.Append(Localize.Me(" (Member not found!)"));
                }
                sb.AppendLine();
            }
            if (this.ReferB != null)
            {
                sb.Append("- "); sb.Append(Localize.Me("Refer To: ") + this.ReferB.Extended);
                try
                {
                    Element referElement;
                    referElement = getElementByIdxDelegate(this.DatabaseName, this.ReferB.Idx, this.ReferElemBIdx);
                    if (referElement.Idx > 0)
                    {
                        sb.Append(Localize.Me(string.Format(" ({0})", (this.ReferB.CoreEntity.DescWidth == 0) ? referElement.Code : referElement.Description)));
                    }
                    else
                    {
                        sb.Append(Localize.Me(" (Member not found!)"));
                    }
                }
                catch (System.Exception)
                {
                    sb.Append(Localize.Me(" (Member not found!)"));
                }
                sb.AppendLine();
            }
            if (this.ReferC != null)
            {
                sb.Append("- "); sb.Append(Localize.Me("Refer To: ") + this.ReferC.Extended);
                try
                {
                    Element referElement;
                    referElement = getElementByIdxDelegate(this.DatabaseName, this.ReferC.Idx, this.ReferElemCIdx);
                    if (referElement.Idx > 0)
                    {
                        sb.Append(Localize.Me(string.Format(" ({0})", (this.ReferC.CoreEntity.DescWidth == 0) ? referElement.Code : referElement.Description)));
                    }
                    else
                    {
                        sb.Append(Localize.Me(" (Member not found!)"));
                    }
                }
                catch (System.Exception)
                {
                    sb.Append(Localize.Me(" (Member not found!)"));
                }
                sb.AppendLine();
            }
            if (this.LockedByBlockId != Guid.Empty
                || this.TotalLockedByBlockId != Guid.Empty
                || this.ToolTipByBlockID != Guid.Empty
                || this.FormulasByBlockID != Guid.Empty
                || (SuggestedValues!=null && SuggestedValues.BlockID != Guid.Empty))
            {
                foreach (Block b in layout.Blocks.Values)
                {
                    if (b.ID == this.LockedByBlockId)
                    {
                        sb.Append("- "); sb.AppendLine(Localize.Me("Locked by: ") + b.DataFlowLabel);
                    }
                    if (b.ID == this.TotalLockedByBlockId)
                    {
                        sb.Append("- "); sb.AppendLine(Localize.Me("Total locked by: ") + b.DataFlowLabel);
                    }
                    if (b.ID == this.ToolTipByBlockID)
                    {
                        sb.Append("- "); sb.AppendLine(Localize.Me("ToolTip by: ") + b.DataFlowLabel);
                    }
                    if (b.ID == this.FormulasByBlockID && PointAndClickMode == PointAndClickMode.TextCubeRule)
                    {
                        sb.Append("- "); sb.AppendLine(Localize.Me("Text cube rule: ") + b.DataFlowLabel);
                    }
                    if (this.SuggestedValues != null && b.ID == this.SuggestedValues.BlockID)
                    {
                        sb.Append("- "); sb.AppendLine(Localize.Me("Using suggested values from block: ") + b.DataFlowLabel);
                    }
                }
            }

            if (this.PointAndClickMode == PointAndClickMode.DeepestEntityRule)
            {
                sb.Append("- "); sb.AppendLine(Localize.Me("Using Deepest Entity"));
            }
            else if (this.PointAndClickMode == PointAndClickMode.SingleRule)
            {
                sb.Append("- "); sb.AppendLine(Localize.Me("Using Single Rule"));
            }
            if(SuggestedValues != null && SuggestedValues.EntityIdx > 0)
            {
                DataDictionary DD = DDictionary;
                Entity entityOfSuggestedValues = DD.GetEntity(SuggestedValues.EntityIdx);
                if (entityOfSuggestedValues != null)
                {
                    sb.Append("- "); sb.Append(Localize.Me("Using suggested values from entity: ") + entityOfSuggestedValues.Description);
                    
                    Cube c = DD.GetCube(SuggestedValues.BasedOnCubeName);
                    if (c != null)
                    {
                        sb.AppendLine(String.Format(Localize.Me(" (Based on cube {0})"), c.Extended));
                    }
                    else
                    {
                        sb.AppendLine();
                    }
            
                }
            }
            if (SuggestedValues != null && SuggestedValues.List.Count>0)
            {
                sb.Append("- "); sb.AppendLine(Localize.Me("Using a list of suggested values"));
            }
            foreach (DataEntryValidationRule rule in this.ValidationRules)
            {
                sb.Append("- "); sb.AppendLine(Localize.Me("Validation rule: ") + rule.Rule);
            }
            m_DetailedInformations = (sb.Length > 0) ? sb.ToString() : null;
            NotifyPropertyChanged("DetailedInformations");
        }

        protected virtual void GetMoreDetailedInformations(StringBuilder sb, CoreLayout layout)
        {
            // nothing ...
        }
        #endregion

        /// <summary>
        /// database name 
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String DatabaseName
        {
            get { return _databaseName; }
            set { _databaseName = value; NotifyPropertyChanged("DatabaseName"); }
        }
        [DataMember]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IsRollupCube
        {
            get { return m_IsRollupCube; }
            set { m_IsRollupCube = value; NotifyPropertyChanged("IsRollupCube"); }
        }

        string _heading;
        /// <summary>
        /// Block header
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String Heading
        {
            get { return _heading; }
            set { _heading = value; NotifyPropertyChanged("Heading"); NotifyPropertyChanged("Label"); }
        }

        int _decDigits;
        /// <summary>
        /// Gets a value that indicated 
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(0)]
        public int DecDigits
        {
            get { return _decDigits; }
            set { _decDigits = value; NotifyPropertyChanged("DecDigits"); }
        }

        double _factor=1.0;
        /// <summary>
        /// Gets or sets the DivideBy used in reporting.
        /// </summary>
        [DataMember]
        [DefaultValue(1.0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public double Factor
        {
            get
            {
                return _factor;
            }
            set
            {
                _factor = (value == 0 ? 1 : value);
                NotifyPropertyChanged("Factor");
            }
        }

        TotalModeEnum _totalMode;
        /// <summary>
        /// Gets a value type that the data in the display row are to contain total
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TotalModeEnum TotalMode
        {
            get { return _totalMode; }
            set { _totalMode = value; NotifyPropertyChanged("SummaryAlgorithm"); NotifyPropertyChanged("TotalMode");}
        }

        bool _rowTotal;
        /// <summary>
        /// Show Totals in the Row /Colum (false - Row ; true - Colum)
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool RowTotal
        {
            get
            {
                return _rowTotal;
            }
            set 
            {
                _rowTotal = value;
                NotifyPropertyChanged("RowTotal");
            }
        }


        bool m_TotalLockedByRow = true;


        Guid m_LockedByBlockID = Guid.Empty;
        Guid m_TotalLockedByBlockID = Guid.Empty;
        int m_DataEntryBasedOnCubeIdx=-1;
        Guid m_AlertByBlockID=Guid.Empty;
        Guid m_ToolTipByBlockID = Guid.Empty;

        bool _allowChanges;
        /// <summary>
        /// Indicates whether Users can enter data in the row.
        /// For data entry special, it is used to specify whether User can change counter-output value
        /// </summary>
        [DataMember]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool AllowChanges
        {
            get { return _allowChanges; }
            set { _allowChanges = value; NotifyPropertyChanged("AllowChanges");NotifyPropertyChanged("InternalLabel"); }
        }
        
        /// <summary>
        /// Use to check the values entered
        /// </summary>
        [DataMember]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool ValidateOnlyChangedValues
        {
            get { return _validateOnlyChangedValues; }
            set { _validateOnlyChangedValues = value; NotifyPropertyChanged("ValidateOnlyChangedValues"); }
        }


        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<DataEntryValidationRule> ValidationRules
        {
            get
            {
                if (m_ValidationRules == null) { m_ValidationRules = new List<DataEntryValidationRule>(); }
                m_ValidationRules.RemoveAll(x => x.Rule == null);
                return m_ValidationRules;
            }
            set { m_ValidationRules = value; NotifyPropertyChanged("ValidationRules"); }
        }
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DataEntryValidationRule[] SerializableValidationRules
        {
            get
            {
                return ValidationRules.ToArray();
            }
            set 
            {
                if (value != null)
                {
                    ValidationRules = new List<DataEntryValidationRule>(value);
                }
                NotifyPropertyChanged("ValidationRules");
                NotifyPropertyChanged("SerializableValidationRules");
            }
        }


        bool _hideZeros=true;
        bool _hidden;
        bool _previousYear;
        int _SelectedCalendar;
        BlockFunction _function;
        bool _fiscalYear;
        bool _ignoreCurrentPeriod;
        int _periodOffset;
        int _periodCycle;

        /// <summary>
        /// Use to hide empty values
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(true)]
        public bool HideZeros { get { return _hideZeros; } set { _hideZeros = value; NotifyPropertyChanged("HideZeros"); } }

        /// <summary>
        /// Used to hide the block without deleting it
        /// </summary>
        [DataMember]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool Hidden { get { return _hidden; } set { _hidden = value; NotifyPropertyChanged("Hidden"); } }

        [DataMember]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool PreviousYear
        {
            get { return _previousYear; }
            set { _previousYear = value; NotifyPropertyChanged("PreviousYear"); }
        }

        /// <summary>
        /// Selected Calendar. The index refers to the numbering of the layout classes.
        /// </summary>
        [DataMember]
        [DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Int32 SelectedCalendar
        {
            get
            {
                return _SelectedCalendar;
            }
            set
            {
                _SelectedCalendar = value;
                NotifyPropertyChanged("SelectedCalendar");
            }
        }

        /// <summary>
        /// Gets or sets the statistical function of the block.
        /// </summary>
        [DataMember]
        [DefaultValue(BlockFunction.Value)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BlockFunction Function { get { return _function; } set { _function = value; NotifyPropertyChanged("Function"); NotifyPropertyChanged("IsFunctionSet"); NotifyPropertyChanged("IsFiscalYearEnabled"); NotifyPropertyChanged("IsIgnoreCurrentPeriodEnabled"); } }


        /// <summary>
        /// Gets or sets the statistical function of the block. Used internally for reporting.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BlockFunction DDFunctionWrapper
        {
            get
            {
                return this.Function;
            }
            set
            {
                this.Function = value;
                NotifyPropertyChanged("DDFunctionWrapper");
            }
        }
        /// <summary>
        /// Used in calculating YearlyCumulative function:
        /// False: Year = Current Year  
        /// True: Year = Fiscal Year
        /// </summary>
        [DataMember]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool FiscalYear
        {
            get { return _fiscalYear; }
            set { _fiscalYear = value; NotifyPropertyChanged("FiscalYear"); }
        }

        /// <summary>
        /// Used when calculating the Linear Trend and Forecast function
        /// False: Use the current period as calculation Variable
        /// True: Do not use the current period as calculation Variable
        /// </summary>
        [DataMember]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IgnoreCurrentPeriod
        {
            get { return _ignoreCurrentPeriod; }
            set
            {
                _ignoreCurrentPeriod = value;
                NotifyPropertyChanged("IgnoreCurrentPeriod");
            }
        }

        /// <summary>
        /// Shift in the total period offset. Can be negative.
        /// A negative value means shift to the past, whereas la a positive value means shift toward the future
        /// </summary>
        [DataMember]
        [DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int PeriodOffset
        {
            get { return _periodOffset; }
            set { _periodOffset = value; NotifyPropertyChanged("PeriodOffset"); }
        }

        /// <summary>
        /// Calculate the shift from year number.
        /// </summary>
        [DataMember]
        [DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int PeriodCycle
        {
            get { return _periodCycle; }
            set { _periodCycle = value; NotifyPropertyChanged("Cycle"); NotifyPropertyChanged("PeriodCycle"); }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("Sostituito dal nuovo locker per guid", true)]
        public bool EntryLocker
        {
            get
            {
                return false;
            }
            set
            {
                NotifyPropertyChanged("EntryLocker");
            }
        }

        public bool ShouldSerializeToolTipByBlockID()
        {
            return ! (m_ToolTipByBlockID==Guid.Empty);
        }
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid ToolTipByBlockID {
            get { return m_ToolTipByBlockID; }
            set { m_ToolTipByBlockID = value;NotifyPropertyChanged("ToolTipByBlockID"); }
        }

        public bool ShouldSerializeLockedByBlockId()
        {
            return !(m_LockedByBlockID == Guid.Empty);
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid LockedByBlockId
        {
            get
            {
                return m_LockedByBlockID;
            }
            set
            {
                m_LockedByBlockID = value;
                NotifyPropertyChanged("LockedByBlockId");
            }
        }
        public bool ShouldSerializeTotalLockedByBlockId()
        {
            return !(m_TotalLockedByBlockID == Guid.Empty);
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid TotalLockedByBlockId
        {
            get
            {
                return m_TotalLockedByBlockID;
            }
            set
            {
                m_TotalLockedByBlockID = value;
                NotifyPropertyChanged("TotalLockedByBlockId");
            }
        }
        [DataMember]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool TotalLockedByRow
        {
            get
            {
                return m_TotalLockedByRow;
            }
            set
            {
                m_TotalLockedByRow = value;
                NotifyPropertyChanged("TotalLockedByRow");
            }
        }



        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        [SkipChangeTracking]
        [Obsolete("", true)]
        public Guid ColumnTotalLockedByBlockId { set { } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        [SkipChangeTracking]
        [Obsolete("", true)]
        public Guid RowTotalLockedByBlockId { set { } }



        public bool ShouldSerializeSuggestedValues()
        {
            return !((m_SuggestedValues == null) || (m_SuggestedValues.IsDefault()));
        }

        


        SuggestedValues m_SuggestedValues = new SuggestedValues();
        /// <summary>
        /// Link the block with block with values and comments to be used as suggested values
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SuggestedValues SuggestedValues
        {
            get
            {
                return m_SuggestedValues;
            }
            set
            {
                m_SuggestedValues = value;
                NotifyPropertyChanged("SuggestedValues");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("OLD, INGLOBATA DALLA CHOOSE", true)]
        public Guid SuggestBlockId
        {
            set 
            {
                if(value!=Guid.Empty)
                {
                    this.SuggestedValues = new SuggestedValues()
                    {
                        BlockID = value,
                    };
                }
                NotifyPropertyChanged("SuggestBlockId");
            }
        }
        #region Algorithm Fields

        /// <summary>
        /// True if FiscalYear is applicable to this block
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsFiscalYearEnabled { get { return (this.Function == BlockFunction.YearlyCumulatedValue); } }

        /// <summary>
        /// Records is field if Ignore Current Period is applicable to this block.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsIgnoreCurrentPeriodEnabled { get { return (Function == BlockFunction.Trend || Function == BlockFunction.Forecast); } }


        /// <summary>
        /// Records if the rules are applicable to this block
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRulesEnabled { get { return (this.DDictionary.RulesList.Count > 0 && this is InfocubeBlock); } }

        /// <summary>
        /// Records rules of this block
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<string> Rules
        {
            get
            {
                List<String> ret = new List<string>();
                ret.Add("None");
                foreach (String idx in this.DDictionary.RulesList.Values)
                {
                    ret.Add(idx);
                }

                return ret;
            }
        }
        /// <summary>
        /// Current block expression list
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<string> Expressions
        {
            get
            {
                if (DDictionary == null)
                {
                    return null;
                }
                
                return DDictionary.Expressions;
            }
        }


        int _detailBy_Idx = -1;
        /// <summary>
        /// Index of the entity by which details are calculated.
        /// EG: "Regions" in "Sales" because Regions totals Sales; This Block must bind to an Block that is containing an entity belonging to dimension of entity "Regions" (EG: "Countries");
        /// This different problem was solved by creating nested blocks. But, DetailBy was not discarded to avoid version problems.
        /// </summary>
        [DataMember]
        [DefaultValue(-1)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Int32 DetailByIdx { get { return _detailBy_Idx; } set { _detailBy_Idx = value; NotifyPropertyChanged("DetailByIdx"); NotifyPropertyChanged("DetailBy"); NotifyPropertyChanged("IsDetailByEnabled"); } }

        /// <summary>
        /// Gets/Sets the entity by which details are calculated.
        /// EG: "Regions" in "Sales" because Regions totals Sales; This Block must bind to an Block that is containing an entity belonging to dimension of entity "Regions" (EG: "Countries");
        /// This different problem was solved by creating nested blocks. But, DetailBy was not discarded to avoid version problems.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Entity DetailBy { get { if (_detailBy_Idx == -1) { return null; } if (DDictionary != null) { return this.DDictionary.GetEntity(_detailBy_Idx); } else return null; } set { if (value == null) { _detailBy_Idx = -1; } else { _detailBy_Idx = value.Idx; } NotifyPropertyChanged("DetailBy"); NotifyPropertyChanged("IsDetailByEnabled"); } }

        /// <summary>
        /// Determine if the field DetailBy is necessary
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDetailByEnabled { get { return !(_detailBy_Idx == -1); } }

        List<int> _totalBy_Idxs;
        /// <summary>
        /// Index of entity by which we must total.
        /// EG: "Region" in "Sales" because "Region" have totals from "Sales"
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<int> TotalByIdxs
        {
            get
            {
                if (_totalBy_Idxs == null) { _totalBy_Idxs = new List<int>(); }
                return _totalBy_Idxs;
            }
            set
            {
                _totalBy_Idxs = value;
                NotifyPropertyChanged("TotalByIdxs");
                NotifyPropertyChanged("TotalBy");
                NotifyPropertyChanged("TotalByListString");
            }
        }
        /// <summary>
        /// Indice/i di entity/ies per cui totalizzare
        /// ES: Regioni il quale totalizza dalle sales
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public int[] TotalByIdxsSerialize {
            get
            {
                return TotalByIdxs.ToArray();
            }
            set
            {
                if (value != null)
                {
                    TotalByIdxs = new List<int>(value);
                }
                NotifyPropertyChanged("TotalByIdxsSerialize");
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Entity> TotalBy
        {
            get
            {
                if (_totalBy_Idxs == null)
                {
                    return new List<Entity>();
                }
                
                List<Entity> ret = new List<Entity>(this.TotalByIdxs.Count);
                foreach (int val in this.TotalByIdxs)
                {
                    ret.Add(this.DDictionary.GetEntity(val));
                }
                return ret;
            }
        }
        public void AddTotalBy(Entity ent)
        {
            if (!this.TotalByIdxs.Contains(ent.Idx))
            {
                this.TotalByIdxs.Add(ent.Idx);
                NotifyPropertyChanged("TotalByIdxs");
                NotifyPropertyChanged("TotalBy");
                NotifyPropertyChanged("TotalByListString");
            }
        }
        public void RemoveTotalBy(Entity ent)
        {
            if (this.TotalByIdxs.Contains(ent.Idx))
            {
                this.TotalByIdxs.Remove(ent.Idx);
                NotifyPropertyChanged("TotalByIdxs");
                NotifyPropertyChanged("TotalBy");
                NotifyPropertyChanged("TotalByListString");
            }
        }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String TotalByListString
        {
            get
            {
                if (this._totalBy_Idxs == null || this._totalBy_Idxs.Count==0)
                {
                    return "";
                }

                StringBuilder sb = new StringBuilder();

                foreach (Entity ent in TotalBy)
                {
                    if(sb.Length!=0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(ent.Extended);
                }
                return sb.ToString();
            }
        }

        public bool ShouldSerializeReferAIdx() { return false; }
        public bool ShouldSerializeReferBIdx() { return false; }
        public bool ShouldSerializeReferCIdx() { return false; }

        List<UserSelection> _ReferTo;
        /// <summary>
        /// List of entities and elements of these entities to Refer To
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<UserSelection> ReferTo
        {
            get
            {
                if (_ReferTo == null)
                {
                    _ReferTo = new List<UserSelection>();
                }
                return _ReferTo;
            }
            set
            {
                _ReferTo = value;
                NotifyPropertyChanged("ReferTo");
            }
        }
        /// <summary>
        /// Origin of Data for Column/Refers
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UserSelection[] ReferToSerialize
        {
            get
            {
                return ReferTo.ToArray();
            }
            set
            {
                if (value != null)
                {
                    ReferTo = new List<UserSelection>(value);
                }
                NotifyPropertyChanged("ReferToSerialize");
                NotifyPropertyChanged("ReferTo");
            }
        }

        private UserSelection GetReferTo(int referToPosition)
        {
            if (ReferTo.Count < referToPosition + 1)
            {
                int actCnt = ReferTo.Count;
                for (int i = actCnt; i <= referToPosition; i++)
                {
                    ReferTo.Add(new UserSelection(-1, UserSelectionMode.Keep));
                }
            }
            if (ReferTo[referToPosition] == null)
            {
                ReferTo[referToPosition] = new UserSelection(-1, UserSelectionMode.Keep);
            }
            return ReferTo[referToPosition];
        }
        private void SetReferTo(int position, UserSelection referToPosition)
        {
            GetReferTo(position);
            ReferTo[position] = referToPosition;
        }

        private UserSelectionElement GetElementIdOfReferTo(int referToPosition)
        {
            UserSelection actSelection = GetReferTo(referToPosition);
            if (actSelection.ElementsList == null)
            {
                actSelection.ElementsList = new List<UserSelectionElement>();
            }
            if (actSelection.ElementsList.Count == 0)
            {
                actSelection.ElementsList.Insert(0, new UserSelectionElement(-1));
            }
            if (actSelection.ElementsList[0] == null)
            {
                actSelection.ElementsList[0] = new UserSelectionElement(-1);
            }
            return actSelection.ElementsList[0];
        }
        private void SetElementIdOfReferTo(int referToPosition, int elIdx)
        {
            UserSelectionElement el = GetElementIdOfReferTo(referToPosition);
            el.ElementIdx = elIdx;
        }

        private Entity GetReferEntity(int referToPosition)
        {
            UserSelection actSelection = GetReferTo(referToPosition);
            if (actSelection.EntityIdx == -1)
            {
                return null;
            }
            if (DDictionary != null)
            {
                return DDictionary.GetEntity(actSelection.EntityIdx);
            }
            else { return null; }
        }
        private void SetReferEntity(int referToPosition, Entity value)
        {
            UserSelection actSelection = GetReferTo(referToPosition);
            if (value == null) { actSelection.EntityIdx = -1; } else { actSelection.EntityIdx = value.Idx; }
        }

        int _referA_Idx = -1;
        int _referB_Idx = -1;
        int _referC_Idx = -1;
        /// <summary>
        /// Index of the entity you want to show in the columns as total; it never happens that A equals C
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int ReferAIdx
        {
            get
            {
                if (_referA_Idx > 0)
                {
                    GetReferTo(0).EntityIdx = _referA_Idx;
                    _referA_Idx = -1;
                }
                return GetReferTo(0).EntityIdx;
            }
            set
            {
                GetReferTo(0).EntityIdx = value;
                NotifyPropertyChanged("ReferAIdx"); NotifyPropertyChanged("ReferA"); NotifyPropertyChanged("ReferAIsSet");
                NotifyPropertyChanged("ElemA");
                NotifyPropertyChanged("ElementsA");
            }
        }

        /// <summary>
        /// Gets/Sets the entity A you want to show in the columns as total; it never happens that A equals C.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Entity ReferA
        {
            get
            {
                return GetReferEntity(0);
            }
            set
            {
                SetReferEntity(0, value);
                NotifyPropertyChanged("ReferA"); NotifyPropertyChanged("ReferAIsSet");
                NotifyPropertyChanged("ElemA");
                NotifyPropertyChanged("ElementsA");
            }
        }

        /// <summary>
        /// Rules used on entity BELONGING TO THE SAME DIMENSION OF "ELEMENT B". 
        /// The purpose is to select the elements of interest when dimension elements are a lot! (as Movex cube)
        /// Take into account that the new dimension element will be a ''total''. So it will not be for input data but for show purposes only.
        /// (Try to set it as read-only!)
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int ReferBIdx
        {
            get
            {
                if (_referB_Idx > 0)
                {
                    GetReferTo(1).EntityIdx = _referB_Idx;
                    _referB_Idx = -1;
                }
                return GetReferTo(1).EntityIdx;
            }
            set
            {
                GetReferTo(1).EntityIdx = value;
                NotifyPropertyChanged("ReferBIdx"); NotifyPropertyChanged("ReferB"); NotifyPropertyChanged("ReferBIsSet");
                NotifyPropertyChanged("ElemB");
                NotifyPropertyChanged("ElementsB");
            }
        }
        /// <summary>
        /// Gets/Sets the entity B you want to show in columns as total; Ex: transpose the Activity Code entity! it never happens that B equals C.
        /// It must be a different dimensione from A's dimension in order to be 'intersectable'.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Entity ReferB
        {
            get
            {
                return GetReferEntity(1);
            }
            set
            {
                SetReferEntity(1, value);
                NotifyPropertyChanged("ReferB"); NotifyPropertyChanged("ReferBIsSet");
                NotifyPropertyChanged("ElemB");
                NotifyPropertyChanged("ElementsB");
            }
        }

        /// <summary>
        /// Rules used on entity BELONGING TO THE SAME DIMENSION OF "ELEMENT B". 
        /// The purpose is to select the elements of interest when dimension elements are a lot! (as Movex cube)
        /// Take into account that the new dimension element will be a ''total''. So it will not be for input data but for show purposes only.
        /// (Try to set it as read-only!)
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int ReferCIdx
        {
            get
            {
                if (_referC_Idx > 0)
                {
                    GetReferTo(2).EntityIdx = _referC_Idx;
                    _referC_Idx = -1;
                }
                return GetReferTo(2).EntityIdx;
            }
            set
            {
                GetReferTo(2).EntityIdx = value;
                NotifyPropertyChanged("ReferCIdx"); NotifyPropertyChanged("ReferC"); NotifyPropertyChanged("ReferCIsSet");
                NotifyPropertyChanged("ElemC");
                NotifyPropertyChanged("ElementsC");
            }
        }

        /// <summary>
        /// Gets/Sets the entity C used to filter the output. Ex: "Revenues", "Cost"
        /// It must be a different dimensione from A & B's dimension in order to be 'intersectable'!
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Entity ReferC
        {
            get
            {
                return GetReferEntity(2);
            }
            set
            {
                SetReferEntity(2, value);
                NotifyPropertyChanged("ReferC"); NotifyPropertyChanged("ReferCIsSet");
                NotifyPropertyChanged("ElemC");
                NotifyPropertyChanged("ElementsC");
            }
        }
        public bool ShouldSerializeReferToSerialize()
        {
            try
            {
                ReferTo.RemoveAll(item => (item.EntityIdx == -1 || !item.HasElements || item.ElementsList[0].ElementIdx == -1));
            }
            catch { }
            return ReferTo.Count != 0;
        }
        public bool ShouldSerializeReferElemAIdx() { return false; }
        public bool ShouldSerializeReferElemBIdx() { return false; }
        public bool ShouldSerializeReferElemCIdx() { return false; }

        int _referElemA_Idx = -1;
        /// <summary>
        /// Member of entity A used as a total to filter the output (Ex: "Revenues", "Cost", etc). If not set, all members are showed.
        /// (if not set, disable the EvenA)
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int ReferElemAIdx
        {
            get
            {
                if (_referElemA_Idx > 0)
                {
                    GetElementIdOfReferTo(0).ElementIdx = _referElemA_Idx;
                    _referElemA_Idx = -1;
                }
                return GetElementIdOfReferTo(0).ElementIdx;
            }
            set
            {
                SetElementIdOfReferTo(0, value);
                NotifyPropertyChanged("ReferElemAIdx"); 
                NotifyPropertyChanged("ElemAIdx"); 
                NotifyPropertyChanged("ElemA");
            }
        }

        int _referElemB_Idx = -1;
        /// <summary>
        /// Member of entity A used as a total to filter the output (Ex: "Revenues", "Cost", etc). If not set, all members are showed.
        /// (if not set, disable the EvenA)
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int ReferElemBIdx
        {
            get
            {
                if (_referElemB_Idx > 0)
                {
                    GetElementIdOfReferTo(1).ElementIdx = _referElemB_Idx;
                    _referElemB_Idx = -1;
                }
                return GetElementIdOfReferTo(1).ElementIdx;
            }
            set
            {
                SetElementIdOfReferTo(1, value);
                NotifyPropertyChanged("ReferElemBIdx"); 
                NotifyPropertyChanged("ElemBIdx");
                NotifyPropertyChanged("ElemB");
            }
        }

        int _referElemC_Idx = -1;
        /// <summary>
        /// Member of entity A used as a total to filter the output (Ex: "Revenues", "Cost", etc). If not set, all members are showed.
        /// (if not set, disable the EvenA)
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int ReferElemCIdx
        {
            get
            {
                if (_referElemC_Idx > 0)
                {
                    GetElementIdOfReferTo(2).ElementIdx = _referElemC_Idx;
                    _referElemC_Idx = -1;
                }
                return GetElementIdOfReferTo(2).ElementIdx;
            }
            set
            {
                SetElementIdOfReferTo(2, value);
                NotifyPropertyChanged("ReferElemCIdx"); 
                NotifyPropertyChanged("ElemCIdx"); 
                NotifyPropertyChanged("ElemC");
            }
        }




        /// <summary>
        /// Gets/Sets whether the Entity referA is set (used also to store the minimum value) or not.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReferAIsSet { get { return !(this.ReferAIdx == -1); } }


        /// <summary>
        /// Gets/Sets whether the Entity referB is set (used also to store the maximum value) or not.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReferBIsSet { get { return !(this.ReferBIdx == -1); } }

        /// <summary>
        /// Gets/Sets whether the Entity referC is set or not.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReferCIsSet { get { return !(this.ReferCIdx == -1); } }

        #endregion

        #region Reporting properties
        
        private AlertTypeEnum m_alertType;
        [DataMember]
        [DefaultValue(AlertTypeEnum.Off)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AlertTypeEnum AlertType { get { return m_alertType; } set { m_alertType = value; NotifyPropertyChanged("AlertType"); NotifyPropertyChanged("AlertValues"); NotifyPropertyChanged("GaugeImage"); NotifyPropertyChanged("GaugeType"); } }


        [DataMember]
        [DefaultValue(-1)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int DataEntryBasedOnCubeIdx { get { return m_DataEntryBasedOnCubeIdx; } set { m_DataEntryBasedOnCubeIdx = value; NotifyPropertyChanged("DataEntryBasedOnCubeIdx"); } }

        [DataMember]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool DataEntryBasedOnPreviousYear { get { return _dataEntryBasedOnPreviousYear; } set { _dataEntryBasedOnPreviousYear = value; NotifyPropertyChanged("DataEntryBasedOnPreviousYear"); } }


        public bool ShouldSerializeAlertByBlockID()
        {
            return !(m_AlertByBlockID==Guid.Empty);
        }
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid AlertByBlockID {
            get { return m_AlertByBlockID; }
            set { m_AlertByBlockID = value; NotifyPropertyChanged("AlertByBlockID");}
        }
        /// <summary>
        /// Gets the <see cref="BrushConverter" /> of the red alert.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BrushWrapper FirstAlert
        {
            get {
                if (m_FirstAlert == null) { m_FirstAlert = AlertUtils.GetDefaultValues(); }
                return m_FirstAlert;
            }
            set { m_FirstAlert = value; NotifyPropertyChanged("FirstAlert"); }
        }

        BrushWrapper m_FirstAlert;
        /// <summary>
        /// Gets or sets the value and the Color of the red area of a Block
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
        public BrushWrapper FirstAlertToSerialize
        {
            get
            {
                if (m_FirstAlert == null || AlertUtils.IsDefaultValues(m_FirstAlert))
                {
                    return null;
                }
                return m_FirstAlert;
            }
            set
            {
                this.FirstAlert = value;
                NotifyPropertyChanged("FirstAlertToSerialize");
            }
        }

        bool m_ReverseAlert;
        /// <summary>
        /// Gets or sets whether or not the Alert Color is reversed
        /// </summary>
        [DataMember]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool ReverseAlert { get { return m_ReverseAlert; } set { m_ReverseAlert = value; NotifyPropertyChanged("ReverseAlert"); } }



        private string m_gaugeType= "Arrows Gray 3";
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string GaugeType { get { return m_gaugeType; } set { m_gaugeType = value; NotifyPropertyChanged("GaugeImage"); NotifyPropertyChanged("GaugeType"); } }


        private string m_colorType = "Blue";
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string ColorType { get { return m_colorType; } set { m_colorType = value; NotifyPropertyChanged("ColorType"); } }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<String> ColorBarList
        {
            get
            {
                List<String> list = new List<String>();
                list.Add("Blue");
                list.Add("Red");
                list.Add("Green");
                return list;
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<String> GaugesList
        {
            get
            {
                List<String> list = new List<String>();
                list.Add(Localize.Me("Arrows Gray 3"));
                list.Add(Localize.Me("Arrows Colored 3"));
                list.Add(Localize.Me("Flags 3"));
                list.Add(Localize.Me("Traffic Lights Rimmed 3"));
                list.Add(Localize.Me("Traffic Lights Unrimmed 3"));
                list.Add(Localize.Me("Signs 3"));
                list.Add(Localize.Me("Symbols Circled 3"));
                list.Add(Localize.Me("Symbols Uncircled 3"));
                list.Add(Localize.Me("Arrows Gray 5"));
                list.Add(Localize.Me("Arrows Colored 5"));
                list.Add(Localize.Me("Ratings 5"));
                list.Add(Localize.Me("Quarters 5"));
                return list;
            }
        }


        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string GaugeImage
        {
            get
            {
                if (m_gaugeType == Localize.Me("Arrows Gray 3")) { return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/ArrowsGray_3Level.gif"; }
                if (m_gaugeType == Localize.Me("Arrows Colored 3")) { return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/ArrowsColored_3Level.gif"; }
                if (m_gaugeType == Localize.Me("Flags 3")) { return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/Flags_3Level.gif"; }
                if (m_gaugeType == Localize.Me("Traffic Lights Rimmed 3")) { return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/TrafficLightsRimmed_3Level.gif"; }
                if (m_gaugeType == Localize.Me("Traffic Lights Unrimmed 3")) { return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/TrafficLightsUnrimmed_3Level.gif"; }
                if (m_gaugeType == Localize.Me("Signs 3")) { return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/Signs_3Level.gif"; }
                if (m_gaugeType == Localize.Me("Symbols Circled 3")) { return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/SymbolsCircled_3Level.gif"; }
                if (m_gaugeType == Localize.Me("Symbols Uncircled 3")) { return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/SymbolsUncircled_3Level.gif"; }
                if (m_gaugeType == Localize.Me("Arrows Gray 5")) { return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/ArrowsGray_5Level.gif"; }
                if (m_gaugeType == Localize.Me("Arrows Colored 5")) { return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/ArrowsColored_5Level.gif"; }
                if (m_gaugeType == Localize.Me("Ratings 5")) { return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/Ratings_5Level.gif"; }
                if (m_gaugeType == Localize.Me("Quarters 5")) { return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/Quarters_5Level.gif"; }
                return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/ArrowsGray_3Level.gif";
            }
        }

        /// <summary>
        /// Gets or sets a value corresponing to a GreenAlertValue, RedAlertValue, GreenAlertColor or RedAlertColor of the current block, used in Data Entry
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Double GreenAlertValue { get { return FirstAlert.ValueWrapper.BrushWrapper.ValueWrapper.Value; } set { if (m_FirstAlert == null) { m_FirstAlert = AlertUtils.GetDefaultValues(); } m_FirstAlert.ValueWrapper.BrushWrapper.ValueWrapper.Value = value; NotifyPropertyChanged("GreenAlertValue"); } }


        /// <summary>
        /// Gets or sets a value corresponing to a GreenAlertValue, RedAlertValue, GreenAlertColor or RedAlertColor of the current block, used in Data Entry
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Double RedAlertValue { get { return FirstAlert.ValueWrapper.Value; } set { if (m_FirstAlert == null) { m_FirstAlert = AlertUtils.GetDefaultValues(); } m_FirstAlert.ValueWrapper.Value = value; NotifyPropertyChanged("RedAlertValue"); } }
        

        /// <summary>
        /// Gets or sets a value corresponing to a GreenAlertValue, RedAlertValue, GreenAlertColor or RedAlertColor of the current block, used in Data Entry
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Brush GreenAlertColor { get { return FirstAlert.ValueWrapper.BrushWrapper.ValueWrapper.BrushWrapper.Brush; } set { if (value != null) { FirstAlert.ValueWrapper.BrushWrapper.ValueWrapper.BrushWrapper.Brush = value; } NotifyPropertyChanged("GreenAlertColor"); } }
        

        /// <summary>
        /// Gets or sets a value corresponing to a GreenAlertValue, RedAlertValue, GreenAlertColor or RedAlertColor of the current block, used in Data Entry
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Brush RedAlertColor { get { return FirstAlert.Brush; } set { if (value != null) { FirstAlert.Brush = value; } NotifyPropertyChanged("RedAlertColor"); } }
        
        

        /// <summary>
        /// Gets or sets a value corresponing to DDTotal of the current block, used in Data Entry
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDDTotalEnabled { get { return (this.ShowTotal != null); } }

        /// <summary>
        /// Gets or sets whether the block shows totals: true when totals are shown, false when disabled, null when mixed.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool? ShowTotal
        {
            get
            {
                if ((this.TotalMode == default(TotalModeEnum) || this.TotalMode == TotalModeEnum.Calculated || this.TotalMode == TotalModeEnum.MAX) && this.RowTotal)
                {
                    return true;
                }
                if (this.TotalMode == TotalModeEnum.NoTotal && !this.RowTotal)
                {
                    return false;
                }
                return null;
            }
            set
            {
                if (value == true)
                {
                    this.TotalMode = this.TotalModes[0];
                    this.RowTotal = true;
                }
                else if (value == false)
                {
                    this.TotalMode = TotalModeEnum.NoTotal;
                    this.RowTotal = false;
                }
                NotifyPropertyChanged("ShowTotal");
                NotifyPropertyChanged("IsDDTotalEnabled");
            }
        }


        /// <summary>
        /// Gets the Visibility for the alert options, used in Data Entry
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Visibility DDAlertVisibility { get { if (!(this.IsAlgorithmBlock || this.IsDataBlock)) { return Visibility.Collapsed; } return Visibility.Visible; } }

        /// <summary>
        /// Gets the Visibility for the heading options, used in Data Entry
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Visibility DDHeadingVisibility { get { if (!(this.IsAlgorithmBlock || this.IsDataBlock)) { return Visibility.Collapsed; } return Visibility.Visible; } }

        /// <summary>
        /// Gets the Visibility for the totals options, used in Data Entry
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Visibility DDTotalsVisibility { get { if (!this.IsDataBlock) { return Visibility.Collapsed; } return Visibility.Visible; } }

        /// <summary>
        /// Gets the Visibility for the decimals options, used in Data Entry
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Visibility DDDecimalsVisibility { get { if (!this.IsEntityBlock) { return Visibility.Visible; } return Visibility.Collapsed; } }

        /// <summary>
        /// Gets the Visibility for the Divide By options, used in Data Entry
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Visibility DDDivideByVisibility { get { if (!this.IsDataBlock && !this.IsRuleBlock) { return Visibility.Collapsed; } return Visibility.Visible; } }

        /// <summary>
        /// Gets the Visibility for the Time options, used in Data Entry
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Visibility DDTimeVisibility { get { if (!this.IsDataBlock) { return Visibility.Collapsed; } return Visibility.Visible; } }

        /// <summary>
        /// Gets the Visibility for good Data Entry without decimals, used in Data Entry
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Visibility NoDDOptionsVisibility { get { if (!this.IsEntityBlock) { return Visibility.Collapsed; } return Visibility.Visible; } }


        #endregion

        #region UI Properties





        /// <summary>
        /// Gets the type of this block. Used in the ReportAdmin screen to show the proper image for this block.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsPlaceholderBlock { get { return this is PlaceholderBlock; } }
        /// <summary>
        /// Gets the type of this block. Used in the ReportAdmin screen to show the proper image for this block.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDataBlock { get { return this is InfocubeBlock; } }
        /// <summary>
        /// Gets the type of this block. Used in the ReportAdmin screen to show the proper image for this block.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsAlgorithmBlock { get { return typeof(AlgorithmBlock) == this.GetType(); } }
        /// <summary>
        /// Gets the type of this block. Used in the ReportAdmin screen to show the proper image for this block.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsExpressionBlock { get { return this is ExpressionBlock; } }


        /// <summary>
        /// Gets the type of this block. Used in the ReportAdmin screen to show the proper image for this block.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRankingBlock { get { return this is RankingBlock; } }

        /// <summary>
        /// Gets the type of this block. Used in the ReportAdmin screen to show the proper image for this block.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsNotRankingBlock { get { return !(this is RankingBlock); } }

        /// <summary>
        /// Gets the type of this block. Used in the ReportAdmin screen to show the proper image for this block.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsEntityBlock { get { return this is EntityBlock; } }


        /// <summary>
        /// Gets the type of this block. Used in the ReportAdmin screen to show the proper image for this block.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRuleBlock { get { return this is RuleBlock; } }

        #endregion

        #region Non serializable fields

        /// <summary>
        /// Gets the associated Data Dictionary.
        /// </summary>
        [NonSerialized]
        DataDictionary _dataDictionary;

        
    
        /// <summary>
        /// Gets the associated Data Dictionary.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected DataDictionary DDictionary { get { return (this._dataDictionary ?? BoardContext.Current.GetDataDictionary(this.DatabaseName)); } }

        /// <summary>
        /// Set Data Dictionary for Blocks
        /// </summary>
        public void SetDataDictionary(DataDictionary dataDictionary)
        {
            _dataDictionary = dataDictionary;
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        protected Block()
        {

        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="b"></param>
        protected Block(Block b)
        {
            this.DatabaseName = b.DatabaseName;
            this.Position = b.Position;
            this.Heading = b.Heading;
            this.DecDigits = b.DecDigits;
            this.Factor = b.Factor;
            this.TotalMode = b.TotalMode;
            this.RowTotal = b.RowTotal;
            this.AllowChanges = b.AllowChanges;
            this.HideZeros = b.HideZeros;
            this.Hidden = b.Hidden;
            this.PreviousYear = b.PreviousYear;
            this.Function = b.Function;
            this.FiscalYear = b.FiscalYear;
            this.IgnoreCurrentPeriod = b.IgnoreCurrentPeriod;
            this.PeriodCycle = b.PeriodCycle;
            this.RuleIdx = b.RuleIdx;
            this.LockedByBlockId = b.LockedByBlockId;
            this.DetailByIdx = b.DetailByIdx;
            this.ReferAIdx = b.ReferAIdx;
            this.ReferBIdx = b.ReferBIdx;
            this.ReferCIdx = b.ReferCIdx;
            this.ReferElemAIdx = b.ReferElemAIdx;
            this.ReferElemBIdx = b.ReferElemBIdx;
            this.ReferElemCIdx = b.ReferElemCIdx;

            NotifyPropertyChanged("TotalModes");
        }

        protected Block(String dbName)
        {
            this.DatabaseName = dbName;
        }

        #endregion

        /// <summary>
        /// For debugging purposes
        /// </summary>
        public override string ToString()
        {
            return Label;
        }

        /// <summary>
        /// Send a Property Changed notification.
        /// </summary>
        public void NotifyPropertyChanged(String propertyName)
        {
            base.NotifyPropertyChanged(propertyName);
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DataMember]
        public BoardSilverlightSharedStructures.BlockRole Role
        {
            get { return m_role; }
            set { m_role = value; NotifyPropertyChanged("Role"); }
        }
        bool _isExpanded=false;

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; NotifyPropertyChanged("IsExpanded"); }
        }

        [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String BlockShortDescription
        {
            get
            {
                return this.BlockTypeDescription;
            }
        }
    }
}
