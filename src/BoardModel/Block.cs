/*
 * Defines the block kinds of a board model; most override the same members of Block: a numeric
 * BlockType, a display Label that usually prefers a user-set Heading, an InternalLabel fallback, a
 * localized type description and the TotalModes array offered for the block. Stored settings are
 * plain fields exposed through DataMember properties, while computed views are marked XmlIgnore
 * and hidden from designer serialization, so only the raw ints and strings are persisted. Setters
 * raise NotifyPropertyChanged for every computed property that depends on them, so bound views
 * refresh Label and InternalLabel together. Entity, cube and rule blocks resolve their targets
 * lazily through DDictionary and yield null or fallback text when no dictionary is available.
 */
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System;
using BoardUtilities;
using BoardUtilities.Globalization;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Linq;
using BoardSilverlightSharedStructures;

namespace BoardSharedStructures
{
    /// <summary>
    /// Blocco non ancora formalizzato - usato in fase di inserimento/update 
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class PlaceholderBlock : Block
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public override int BlockType{get{return (int)BlockTypeEnum.PlaceholderBlock;}}
        /// <summary>
        /// Label and InternalLabel both return the same localized prompt, whatever Heading or other
        /// stored data hold.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Label { get { return Localize.Me("Double-click here to create a block"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public override string InternalLabel { get { return Localize.Me("Double-click here to create a block"); } }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string BlockTypeDescription{get{return String.Empty;}}
        /// <summary>
        /// Reading this always throws, also for DummyBlock, which inherits it, so code that lists
        /// total modes must not call it on a placeholder.
        /// </summary>
        public override TotalModeEnum[] TotalModes { get { throw new Exception(Localize.Me("This call does not make sense.")); } }

        /// <summary>
        /// The single-argument overload defaults RowTotal to true, while the parameterless one
        /// leaves whatever the base class assigns.
        /// </summary>
        public PlaceholderBlock(string dbName, bool rowTotal) : base(dbName) { RowTotal = rowTotal; }
        public PlaceholderBlock(string dbName): base(dbName) { RowTotal = true; }
        public PlaceholderBlock() { }
    }
    /// <summary>
    /// Blocco che simula ‘show all’ anche quando ci sono passaggi di scelta
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class DummyBlock : PlaceholderBlock
    {
        /// <summary>
        /// Only Label changes here; InternalLabel and BlockTypeDescription stay the placeholder
        /// prompt and empty string inherited from PlaceholderBlock.
        /// </summary>
        public override string Label { get { return Localize.Me("Show all"); } }
        /// <summary>
        /// Data-flow views show the same "Show all" text as Label.
        /// </summary>
        public override string DataFlowLabel { get { return Label; } }
        public DummyBlock() { }
    }
    /// <summary>
    /// Blocco con algoritmo/parallelepipedo
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class AlgorithmBlock : Block
    {
        /// <summary>
        /// May be null until first read; the getters replace null with an empty string and keep it.
        /// </summary>
        private string _algorithm;
        /// <summary>
        /// Stored as an int so it serializes as a number; AlgoType is the enum view of the same
        /// value.
        /// </summary>
        private int _algorithmType;
        private string _reverseAlgorithm;

        #region Properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public override int BlockType { get { return (int)BlockTypeEnum.AlgorithmBlock; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public override string Label
        {
            get
            {
                // Fallback order is Heading, then the algorithm text, then "-"; for example, no
                // heading and Algorithm "A+B" gives "A+B".
                if (!string.IsNullOrEmpty(Heading)) return Heading;
                if (!string.IsNullOrEmpty(Algorithm)) return Algorithm;
                return "-";
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public override string InternalLabel
        {
            get
            {
                // With Algorithm "A+B", ReverseAlgorithm "B=A" and AllowChanges true, the result
                // is two lines, the localized "Algorithm: A+B" and "Reverse: B=A"; with
                // AllowChanges false only the first line remains, and an empty algorithm gives "-"
                // even if a reverse text exists.
                if (!string.IsNullOrEmpty(Algorithm)) return Localize.Me("Algorithm: ") + Algorithm + (!AllowChanges ? "" : "\r\n" + Localize.Me("Reverse: ") + ReverseAlgorithm);
                return "-";
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public override string BlockTypeDescription { get { return Localize.Me("Algorithm"); } }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string Algorithm
        {
            // Never returns null: a null field is replaced by an empty string, which is cached.
            get { return _algorithm ?? (_algorithm = string.Empty); }
            set
            {
                _algorithm = value;
                NotifyPropertyChanged("Algorithm");
                // Label and InternalLabel are computed from Algorithm, so both are announced as
                // well.
                NotifyPropertyChanged("Label");
                NotifyPropertyChanged("InternalLabel");
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public string ReverseAlgorithm
        {
            get
            {
                if (_reverseAlgorithm == null) _reverseAlgorithm = string.Empty;
                return _reverseAlgorithm;
            }
            set
            {
                _reverseAlgorithm = value;
                NotifyPropertyChanged("ReverseAlgorithm");
                // Only InternalLabel shows the reverse text, so Label is not announced.
                NotifyPropertyChanged("InternalLabel");
            }
        }
        public override TotalModeEnum[] TotalModes
        {
            get
            {
                // Starts from Total and Calculated; summary functions are appended only in
                // AlgorithmMode. For any other mode the getter also writes TotalMode back to
                // Total, so merely reading this property changes the block's state.
                List<TotalModeEnum> l = new List<TotalModeEnum>{TotalModeEnum.Total, TotalModeEnum.Calculated};
                if (AlgoType == AlgoTypeEnum.AlgorithmMode) AddSummaryFunctions(l);
                else TotalMode = TotalModeEnum.Total;
                return l.ToArray();
            }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int AlgorithmType
        {
            get { return _algorithmType; }
            // AlgoType is announced too, because it reads the same stored value.
            set { _algorithmType = value; NotifyPropertyChanged("AlgorithmType"); NotifyPropertyChanged("AlgoType"); }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public AlgoTypeEnum AlgoType
        {
            // The enum is a plain cast of the stored int, so an undefined number passes through
            // unchanged; setting it also announces TotalModes, because that list depends on the
            // mode.
            get { return (AlgoTypeEnum)AlgorithmType; }
            set { AlgorithmType = (int)value; NotifyPropertyChanged("AlgoType"); NotifyPropertyChanged("AlgorithmType"); NotifyPropertyChanged("TotalModes"); }
        }

        #endregion

        /// <summary>
        /// The algorithm line is added only when Label differs from Algorithm, as happens when a
        /// Heading hides it or when Algorithm is empty and Label is "-"; the reverse line needs a
        /// non-empty reverse text and AllowChanges.
        /// </summary>
        protected override void GetMoreDetailedInformations(StringBuilder sb, CoreLayout layout)
        {
            base.GetMoreDetailedInformations(sb, layout);
            if(Algorithm != Label)
            {
                sb.Append("- ");
                sb.AppendLine(Localize.Me("Algorithm: ") + Algorithm);
            }
            if (!string.IsNullOrEmpty(ReverseAlgorithm) && AllowChanges)
            {
                sb.Append("- ");
                sb.AppendLine(Localize.Me("Reverse algorithm: ") + ReverseAlgorithm);
            }
        }

        public bool HasReverseAlgorithm()
        {
            // True only when '=' appears after the first character: "B = A*2" qualifies, while
            // "=A*2" or text without '=' does not.
            return ReverseAlgorithm.IndexOf('=') > 0;
        }

        public string GetReverseAlgorithmTargetBlockLetter()
        {
            // Returns the trimmed text before the first '=', so "B = A*2" yields "B"; it uses the
            // same position test as HasReverseAlgorithm, so the result is "" whenever that returns
            // false.
            int pos = ReverseAlgorithm.IndexOf('=');
            if (pos > 0) return ReverseAlgorithm.Substring(0, pos).Trim();
            return "";
        }

        public AlgorithmBlock(string dbName): base(dbName) { }
        public AlgorithmBlock(Block b): base(b) { }
        public AlgorithmBlock() { }
    }
    /// <summary>
    /// Blocco di lista di entità e gerarchie
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class EntityBlock : Block
    {
        /// <summary>
        /// Index into DDictionary.Entities; values below 1 are shown as "-".
        /// </summary>
        private int _entityIdx;
        /// <summary>
        /// Stored as an int that starts as the Actual mode; DispMode is its enum view.
        /// </summary>
        private int _displayMode = (int)EntitiesRelationshipsModeEnum.Actual;
        

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int BlockType{get{return (int)BlockTypeEnum.EntityBlock;}}
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public override string Label { get { return !string.IsNullOrEmpty(Heading) ? Heading : InternalLabel; } }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string InternalLabel
        {
            get
            {
                // Empty when Ent resolves to null (for instance with no dictionary), "-" when the
                // index is below 1, otherwise the entity's Extended text.
                if (Ent == null) return string.Empty;
                return EntityIdx<1 ? "-" : Ent.Extended;
            }
        }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string BlockTypeDescription{get{return Localize.Me("Entity");}}
        public override TotalModeEnum[] TotalModes
        { 
            get
            {
                // Two-element array: the first slot keeps the enum's default zero value and the
                // second is NoTotal.
                var r = new TotalModeEnum[2];
                r[1] = TotalModeEnum.NoTotal;
                return r;
            } 
        }
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int EntityIdx
        {
            get { return _entityIdx; }
            set { _entityIdx = value; NotifyPropertyChanged("EntityIdx"); NotifyPropertyChanged("Label"); NotifyPropertyChanged("InternalLabel"); }
        }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Entity Ent
        {
            // Looked up on every read from EntityIdx, so it follows index changes; null when the
            // block has no dictionary.
            get { return DDictionary != null ? DDictionary.Entities[EntityIdx] : null; }
            set
            {
                // A null value leaves EntityIdx unchanged, yet all notifications still fire.
                if (value != null) EntityIdx = value.Idx;
                NotifyPropertyChanged("EntityIdx");NotifyPropertyChanged("Ent"); NotifyPropertyChanged("Label"); NotifyPropertyChanged("InternalLabel");
            }
        }
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int DisplayMode { get { return _displayMode; } set { _displayMode = value; NotifyPropertyChanged("DisplayMode"); NotifyPropertyChanged("DispMode"); } }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EntitiesRelationshipsModeEnum DispMode
        {
            get { return (EntitiesRelationshipsModeEnum)DisplayMode; }
            // Routed through DisplayMode, so both DisplayMode and DispMode are announced.
            set { DisplayMode = (int)value; NotifyPropertyChanged("DispMode"); }
        }

        public EntityBlock(string dbName): base(dbName) {}
        public EntityBlock(Block b): base(b) { }
        public EntityBlock() { }
    }
    /// <summary>
    /// Blocco di infocubo
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class InfocubeBlock : Block
    {
        #region Properties

        private BlockStatisticalFunctionProperties _StatisticalFunctionProperties;

        [DataMemberAttribute]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BlockStatisticalFunctionProperties StatisticalFunctionProperties
        {
            get
            {
                // Created on first read with ConfidencePct 95 and both period indexes -1; after a
                // null is set, the next read builds a fresh default instead of returning null.
                if (_StatisticalFunctionProperties == null)
                {
                    _StatisticalFunctionProperties = new BlockStatisticalFunctionProperties() { ConfidencePct = 95, FirstPeriodIdx = -1, LastPeriodIdx = -1 };
                }
                return _StatisticalFunctionProperties;
            }
            set { _StatisticalFunctionProperties = value; NotifyPropertyChanged("StatisticalFunctionProperties"); }
        }

        private string _cubeName;
        private string _algorithm;
        /// <summary>
        /// Cache for the resolved cube, possibly a variance cube; CubeName is the persisted key,
        /// and changing it drops this cache.
        /// </summary>
        private Cube _cube;
        private VarianceModeEnum _varianceModeEnum;

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int BlockType{get{return (int)BlockTypeEnum.InfocubeBlock;}}
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public override string Label
        {
            get
            {
                // Falls back to InternalLabel, which is the cube's Extended text or "-" when no
                // cube resolves.
                if (!string.IsNullOrEmpty(Heading)) return Heading;
                return InternalLabel;
            }
        }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string InternalLabel
        {
            get
            {
                if (Cube != null) return Cube.Extended;
                return "-";
            }
        }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string BlockTypeDescription { get { return Localize.Me("Cube"); } }

        protected override void GetMoreDetailedInformations(StringBuilder sb, CoreLayout layout)
        {
            base.GetMoreDetailedInformations(sb, layout);
            // The cube line is added only when a cube resolves and its Extended text is not
            // already the label, meaning a Heading is shown instead.
            if(Cube != null && Cube.Extended != Label)
            {
                sb.Append("- ");
                sb.AppendLine(Localize.Me("Cube: ") + Cube.Extended);
            }
        }
        public override TotalModeEnum[] TotalModes
        {
            get
            {
                // Expression cubes offer Total and Calculated; all others, including a missing
                // cube, offer Total and NoTotal.
                List<TotalModeEnum> l = Cube!= null && Cube.IsExpression? 
                    new List<TotalModeEnum> { TotalModeEnum.Total, TotalModeEnum.Calculated } :
                    new List<TotalModeEnum> { TotalModeEnum.Total, TotalModeEnum.NoTotal };

                // Summary functions are appended only for numeric data types; for example, a
                // non-expression Double cube gives Total, NoTotal plus the summary functions.
                if (Cube != null && (Cube.DataType == DataTypeEnum.Currency
                    || Cube.DataType == DataTypeEnum.Double || Cube.DataType == DataTypeEnum.Integer || Cube.DataType == DataTypeEnum.Single))
                    AddSummaryFunctions(l);

                return l.ToArray();
            }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string CubeName
        {
            // Returns "" for a null name, so the Length check in Cube works.
            get { return _cubeName ?? ""; }
            set
            {
                _cubeName = value;
                // Clearing the cache makes the next Cube read look the cube up again by the new
                // name.
                _cube = null;
                NotifyPropertyChanged("Name");
                NotifyPropertyChanged("Cube");
                NotifyPropertyChanged("CubeName");
                NotifyPropertyChanged("Label");
                NotifyPropertyChanged("InternalLabel");
            }
        }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Cube Cube
        {
            get
            {
                // Returns null without a name or dictionary; otherwise DetermineCubeVariance may
                // first fill _cube with the matching variance cube, and if nothing is cached the
                // plain cube comes from GetCube on each read without being stored.
                if (CubeName.Length == 0) return null;
                if (DDictionary == null) return null;
                DetermineCubeVariance();
                return _cube ?? DDictionary.GetCube(CubeName);
            }
            set
            {
                // CubeName is assigned before _cube because the CubeName setter resets _cube; in
                // the reverse order the value just set would be discarded. A null value leaves
                // CubeName as it was.
                if (value != null) CubeName = value.Name;
                _cube = value;
                // VarianceMode follows the cube's type; its setter then runs
                // DetermineCubeVariance, which for a non-None mode may replace _cube with the
                // matching entry from CubesWithVariations.
                VarianceMode = value is CubeVariance ? ((CubeVariance)value).VarianceMode : VarianceModeEnum.None;
                NotifyPropertyChanged("Cube");
                NotifyPropertyChanged("CubeName");
                NotifyPropertyChanged("Label");
                NotifyPropertyChanged("InternalLabel");
                NotifyPropertyChanged("TotalModes");
            }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [System.ComponentModel.DefaultValue(VarianceModeEnum.None)]
        public VarianceModeEnum VarianceMode {
            get { return _varianceModeEnum; }
            // The variance cube is resolved again immediately; switching to None runs no lookup,
            // so whatever _cube already holds is kept.
            set { _varianceModeEnum = value; DetermineCubeVariance();NotifyPropertyChanged("Cube"); NotifyPropertyChanged("VarianceMode"); }
        }

        private void DetermineCubeVariance()
        {
            // Runs only when a cube name, a non-None mode and a database name are all present; it
            // takes the first CubeVariance with the same name and mode, storing null when none
            // matches, which lets Cube fall back to GetCube.
            if (!string.IsNullOrEmpty(CubeName) && VarianceMode != VarianceModeEnum.None && !string.IsNullOrEmpty(DatabaseName))
                _cube = DDictionary.CubesWithVariations.OfType<CubeVariance>().Where(c => c.Name == CubeName && c.VarianceMode == _varianceModeEnum).FirstOrDefault();
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string Algorithm
        {
            // Returns the stored value as is, so unlike AlgorithmBlock.Algorithm it can be null.
            get { return _algorithm;}
            set {
                _algorithm = value; NotifyPropertyChanged("Algorithm");
            } 
        }
        #endregion

        public InfocubeBlock(string dbName, bool rowTotal): base(dbName) { RowTotal = rowTotal; }
        public InfocubeBlock(Block b): base(b) { }
        public InfocubeBlock() { }
    }
    /// <summary>
    /// Blocco ranking
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class RankingBlock : Block
    {
        /// <summary>
        /// A new ranking block starts with the Vertical function.
        /// </summary>
        private RankingFunctionsEnum _rankingFunction = RankingFunctionsEnum.Vertical;

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int BlockType{get{return (int)BlockTypeEnum.RankingBlock;}}
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public override string Label { get { return !string.IsNullOrEmpty(Heading) ? Heading : InternalLabel; } }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string InternalLabel { get { return RankingFunction.GetDescription(); } }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string BlockTypeDescription{get{return Localize.Me("Ranking");}}
        public override TotalModeEnum[] TotalModes
        { 
            get
            {
                // Two-element array: the first slot keeps the enum's default zero value and the
                // second is Calculated.
                var r = new TotalModeEnum[2];
                r[1] = TotalModeEnum.Calculated;
                return r;
            } 
        }
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RankingFunctionsEnum RankingFunction
        {
            get { return _rankingFunction; }
            set { _rankingFunction = value; NotifyPropertyChanged("RankingFunction"); NotifyPropertyChanged("Label"); NotifyPropertyChanged("InternalLabel"); }
        }

        public RankingBlock(string dbName) : base(dbName) { }
        public RankingBlock(Block b): base(b) { }
        public RankingBlock() { }
    }
    /// <summary>
    /// Blocco espressione
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class ExpressionBlock : AlgorithmBlock
    {
        private string _Expression;

        #region Properties
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int BlockType{get{return (int)BlockTypeEnum.ExpressionBlock;}}
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Label { get { return !string.IsNullOrEmpty(Heading) ? Heading : InternalLabel; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public override string InternalLabel
        {
            get
            {
                // Unlike the other blocks there is no "-" fallback, so an unset expression gives
                // an empty label.
                return Expression;
            }
        }
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string Expression
        {
            // Never returns null: a null field is replaced by an empty string and kept.
            get { if (_Expression == null) _Expression = string.Empty; return _Expression; }
            set
            {
                _Expression = value;
                NotifyPropertyChanged("Expression");
                NotifyPropertyChanged("Label");
                NotifyPropertyChanged("InternalLabel");
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public override string BlockTypeDescription { get { return Localize.Me("Expression"); } }
        public override TotalModeEnum[] TotalModes
        {
            // Replaces the base list entirely: no summary functions are added and TotalMode is not
            // reset.
            get
            {
                var r = new TotalModeEnum[2];
                r[1] = TotalModeEnum.Calculated;
                return r;
            }
        }
        #endregion

        public ExpressionBlock(string dbName) : base(dbName) { }
        public ExpressionBlock(Block b) : base(b) { }
        public ExpressionBlock() { }
    }
    /// <summary>
    /// Blocco regola
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class RuleBlock : Block
    {
        private string _name;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public string SelectedRule
        {
            get
            {
                // Scans the RulesList keys for one equal to RuleIdx and returns its text; with no
                // dictionary or no matching key the result is empty.
                DataDictionary dict = DDictionary;
                if (dict == null) return string.Empty;
                foreach (int key in dict.RulesList.Keys)
                    if (key == RuleIdx) return dict.RulesList[key];
                return string.Empty;
            }
            set
            {
                // A null or empty value leaves RuleIdx unchanged, though the notifications below
                // still fire.
                if (!string.IsNullOrEmpty(value))
                {
                    DataDictionary dict = DDictionary;
                    // A positive key found for the text becomes RuleIdx, anything else sets 0; for
                    // example, a key of 3 sets RuleIdx to 3.
                    RuleIdx = dict.RulesList.GetKey(value) > 0 ? dict.RulesList.GetKey(value) : 0;
                }

                NotifyPropertyChanged("SelectedRule");
                NotifyPropertyChanged("Label");
                NotifyPropertyChanged("InternalLabel");
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int BlockType{get{return (int)BlockTypeEnum.RuleBlock;}}
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Label { get { return !string.IsNullOrEmpty(Heading) ? Heading : InternalLabel; } }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string InternalLabel { get { return !string.IsNullOrEmpty(SelectedRule) ? SelectedRule : "-"; } }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string BlockTypeDescription{get{return Localize.Me("Rule");}}
        public override TotalModeEnum[] TotalModes
        { 
            get
            {
                var r = new TotalModeEnum[2];
                r[1] = TotalModeEnum.Calculated;
                return r;
            } 
        }

        #region Properties
        /// <summary>
        /// Persisted separately from RuleIdx; the labels come from the selected rule, not from this
        /// name.
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string Name { get { return _name; } set { _name = value; NotifyPropertyChanged("Name"); } }
        #endregion

        public RuleBlock(string dbName): base(dbName) { }
        public RuleBlock(Block b): base(b) { }
        public RuleBlock() { }
    }
}
