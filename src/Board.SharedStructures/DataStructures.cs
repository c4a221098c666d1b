/*
 * Holds the data of a layout response: attributes for each spread row, a two-dimensional grid of
 * cell values, lock information for each cell, and BLOB entity selections. LayoutResponse keeps
 * the row attributes and the value grid in fields marked NonSerialized. Beside each one it keeps a
 * container object that its setters rebuild on every assignment, so binary serialization writes
 * only the containers. After deserialization, the getters rebuild and cache the arrays on first
 * read. ValuesSerialize shows the same grid as a jagged array for data contract serialization, and
 * its setter goes back through Values so the container stays in step. CellInfo entries are indexed
 * by row and column on the first lookup, and BLOBType filters its entity pairs against axis
 * entities and page selections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BoardUtilities;
using System.Collections;
using System.Collections.Concurrent;
using System.Xml.Serialization;
namespace BoardSharedStructures
{
	/// <summary>
	/// Plain holder of the attributes of one spread row; every property only stores and returns its
	/// backing field, with no checks on range or consistency.
	/// </summary>
	[Serializable, XmlRoot(Namespace = "http://jalmenia.com/Schemas/"), DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class SpreadRowAttribute : ISpreadAttributeWithType
    {
        private int m_RowReference;
        [DataMember(), XmlAttribute()]
        public int RowReference
        {
            get
            {
                return this.m_RowReference;
            }
            set
            {
                this.m_RowReference = value;
            }
        }
        private byte m_RowOk;
        [DataMember(), XmlAttribute()]
        public byte RowOk
        {
            get
            {
                return this.m_RowOk;
            }
            set
            {
                this.m_RowOk = value;
            }
        }
        private int m_SpreadRow;
        [DataMember(), XmlAttribute()]
        public int SpreadRow
        {
            get
            {
                return this.m_SpreadRow;
            }
            set
            {
                this.m_SpreadRow = value;
            }
        }
        private int m_RowInValues;
        [DataMember(), XmlAttribute()]
        public int RowInValues
        {
            get
            {
                return this.m_RowInValues;
            }
            set
            {
                this.m_RowInValues = value;
            }
        }
        private int m_RowInValuesROW;
        [DataMember(), XmlAttribute()]
        public int RowInValuesROW
        {
            get
            {
                return this.m_RowInValuesROW;
            }
            set
            {
                this.m_RowInValuesROW = value;
            }
        }
        private int m_BreakRowCounter;
        [DataMember(), XmlAttribute()]
        public int BreakRowCounter
        {
            get
            {
                return this.m_BreakRowCounter;
            }
            set
            {
                this.m_BreakRowCounter = value;
            }
        }
        private short m_EntityOrdinalPosition;
        [DataMember(), XmlAttribute()]
        public short EntityOrdinalPosition
        {
            get
            {
                return this.m_EntityOrdinalPosition;
            }
            set
            {
                this.m_EntityOrdinalPosition = value;
            }
        }
        private short m_EntityOrdinalPositionReverse;
        [DataMember(), XmlAttribute()]
        public short EntityOrdinalPositionReverse
        {
            get
            {
                return this.m_EntityOrdinalPositionReverse;
            }
            set
            {
                this.m_EntityOrdinalPositionReverse = value;
            }
        }
        /// <summary>
        /// Kept as an int and cast to LTVGenum in both directions, so any integer is accepted and
        /// round-trips even if it matches no named member.
        /// </summary>
        private int m_LTVGtype;
        [DataMember, XmlAttribute]
        public LTVGenum LTVGtype
        {
            get
            {
                return (LTVGenum)this.m_LTVGtype;
            }
            set
            {
                this.m_LTVGtype = (int)value;
            }
        }
        private int m_EntityIdx;
        [DataMember(), XmlAttribute()]
        public int EntityIdx
        {
            get
            {
                return this.m_EntityIdx;
            }
            set
            {
                this.m_EntityIdx = value;
            }
        }
        private short m_EntityDDe;
        [DataMember(), XmlAttribute()]
        public short EntityDDe
        {
            get
            {
                return this.m_EntityDDe;
            }
            set
            {
                this.m_EntityDDe = value;
            }
        }
        private int m_ElementIdx;
        [DataMember(), XmlAttribute()]
        public int ElementIdx
        {
            get
            {
                return this.m_ElementIdx;
            }
            set
            {
                this.m_ElementIdx = value;
            }
        }
        private string m_ElementDescription;
        [DataMember(), XmlAttribute()]
        public string ElementDescription
        {
            get
            {
                return this.m_ElementDescription;
            }
            set
            {
                this.m_ElementDescription = value;
            }
        }
        /// <summary>
        /// The position reported through ISpreadAttributeWithType is SpreadRow itself, with no
        /// offset or reversal.
        /// </summary>
        public int GetPosition()
        {
            return this.SpreadRow;
        }
        /// <summary>
        /// True only for rows whose LTVGtype is LTVGenum.Value; every other kind, GrandTotal
        /// included, gives false.
        /// </summary>
        public bool IsValue()
        {
            return this.LTVGtype == LTVGenum.Value;
        }
    }
    /// <summary>
    /// Stores an array of SpreadRowAttribute column by column, with one parallel array per property
    /// plus IsNull, all as long as the source array, so a null entry is recorded as a flag instead
    /// of an object.
    /// </summary>
    [Serializable]
    public class SpreadRowSerializationContainer
    {
        private int[] RowReference;
        private byte[] RowOk;
        private int[] SpreadRow;
        private int[] RowInValues;
        private int[] RowInValuesROW;
        private int[] BreakRowCounter;
        private short[] EntityOrdinalPosition;
        private short[] EntityOrdinalPositionReverse;
        private int[] LTVGtype;
        private int[] EntityIdx;
        private short[] EntityDDe;
        private int[] ElementIdx;
        private string[] ElementDescription;
        private bool[] IsNull;
        public SpreadRowSerializationContainer(SpreadRowAttribute[] attrs)
        {
            // A null source leaves every array null, which GetSpreadRowAttributeArray reports by
            // returning null.
            if (attrs == null) return;
            int len = attrs.Length;
            RowReference = new int[len];
            RowOk = new byte[len];
            SpreadRow = new int[len];
            RowInValues = new int[len];
            RowInValuesROW = new int[len];
            BreakRowCounter = new int[len];
            EntityOrdinalPosition = new short[len];
            EntityOrdinalPositionReverse = new short[len];
            LTVGtype = new int[len];
            EntityIdx = new int[len];
            EntityDDe = new short[len];
            ElementIdx = new int[len];
            ElementDescription = new string[len];
            IsNull = new bool[len];
            for (int i = 1; i < len; i++)
            {
                if (attrs[i] != null)
                {
                    RowReference[i] = attrs[i].RowReference;
                    RowOk[i] = attrs[i].RowOk;
                    SpreadRow[i] = attrs[i].SpreadRow;
                    RowInValues[i] = attrs[i].RowInValues;
                    RowInValuesROW[i] = attrs[i].RowInValuesROW;
                    BreakRowCounter[i] = attrs[i].BreakRowCounter;
                    EntityOrdinalPosition[i] = attrs[i].EntityOrdinalPosition;
                    EntityOrdinalPositionReverse[i] = attrs[i].EntityOrdinalPositionReverse;
                    LTVGtype[i] = (int)attrs[i].LTVGtype;
                    EntityIdx[i] = attrs[i].EntityIdx;
                    EntityDDe[i] = attrs[i].EntityDDe;
                    ElementIdx[i] = attrs[i].ElementIdx;
                    ElementDescription[i] = attrs[i].ElementDescription;
                    IsNull[i] = false;
                }
                else
                {
                    // A null entry leaves its value slots at their defaults; only the flag marks
                    // it, so restoring gives back null instead of an empty object.
                    IsNull[i] = true;
                }
            }
        }
        public SpreadRowAttribute[] GetSpreadRowAttributeArray()
        {
            // ElementIdx is checked for all the arrays because the constructor creates them
            // together, so a null one means the source array was null.
            if (ElementIdx == null) return null;
            int len = ElementIdx.Length;
            SpreadRowAttribute[] attrs = new SpreadRowAttribute[len];
            for (int i = 1; i < len; i++)
            {
                if (IsNull[i])
                {
                    attrs[i] = null;
                }
                else
                {
                    attrs[i] = new SpreadRowAttribute();
                    attrs[i].RowReference = RowReference[i];
                    attrs[i].RowOk = RowOk[i];
                    attrs[i].SpreadRow = SpreadRow[i];
                    attrs[i].RowInValues = RowInValues[i];
                    attrs[i].RowInValuesROW = RowInValuesROW[i];
                    attrs[i].BreakRowCounter = BreakRowCounter[i];
                    attrs[i].EntityOrdinalPosition = EntityOrdinalPosition[i];
                    attrs[i].EntityOrdinalPositionReverse = EntityOrdinalPositionReverse[i];
                    attrs[i].LTVGtype = (LTVGenum)LTVGtype[i];
                    // For GrandTotal rows the entity and element indexes are set to zero on
                    // restore, whatever was stored, so a restored grand-total row never carries an
                    // entity or element index.
                    attrs[i].EntityIdx = attrs[i].LTVGtype == LTVGenum.GrandTotal ? 0 : EntityIdx[i];
                    attrs[i].EntityDDe = attrs[i].LTVGtype == LTVGenum.GrandTotal ? (short)0 : EntityDDe[i];
                    attrs[i].ElementIdx = attrs[i].LTVGtype == LTVGenum.GrandTotal ? 0 : ElementIdx[i];
                    attrs[i].ElementDescription = ElementDescription[i];
                }
            }
            return attrs;
        }
    }

    /// <summary>
    /// Stores a two-dimensional value grid for serialization, either whole or split: column 1
    /// becomes Labels and row 1 becomes Headers. Every cell with both indices above 1 goes, column
    /// by column, either into a list of non-null values or into a list of the row numbers that were
    /// null.
    /// </summary>
    [Serializable]
    public class ValuesSerializationContainer
    {
        private string[] Labels;
        private string[] Headers;
        /// <summary>
        /// NullPositions[c] and Bocks[c] describe grid column c + 2. Row numbers are added in
        /// ascending order, and GetValuesArray relies on that order when it merges them back.
        /// </summary>
        private List<List<int>> NullPositions = new List<List<int>>();
        private List<IList> Bocks = new List<IList>();
        /// <summary>
        /// When set, the grid is kept whole, the split fields are null, and GetValuesArray returns
        /// it first.
        /// </summary>
        private object[,] fallBack;
        
        public ValuesSerializationContainer(object[,] arr)
        {
            // With a null grid nothing is assigned, so fallBack and Labels stay null and
            // GetValuesArray returns null.
            if (arr == null) return;
            try
            {
                // ABS-1495 Skip Optimization
                if (SkipOptimization(arr))
                {
                    GoWithFallBack(arr);
                }
                int len1 = arr.GetLength(0);
                int len2 = arr.GetLength(1);
                // Grids smaller than 10 in either dimension are kept whole; for example, a 5 x 40
                // grid goes into fallBack unchanged.
                if (len1 < 10 || len2 < 10)
                {
                    fallBack = arr;
                    Labels = null;
                    Headers = null;
                    NullPositions = null;
                    Bocks = null;
                    return;
                }
                Labels = new string[len1];
                Headers = new string[len2];

                for (int k = 0; k < len2; k++)
                {
                    IList list = new List<object>(len1);
                    List<int> emptyPositions = new List<int>();
                    for (int i = 0; i < len1; i++)
                    {
                        if (k == 1)
                        {
                            // The string casts give null for null cells but throw
                            // InvalidCastException when a label or header cell holds a non-string
                            // object, and the catch below then keeps the whole grid.
                            Labels[i] = (string)arr[i, 1];
                        }
                        if (i == 1)
                        {
                            Headers[k] = (string)arr[1, k];
                        }
                        // For example, a column whose rows 2, 3 and 4 hold a, null and b yields
                        // the value list [a, b] and the null-row list [3].
                        if (i > 1 && k > 1)
                        {
                            if (arr[i, k] == null)
                            {
                                emptyPositions.Add(i);
                            }
                            else
                            {
                                list.Add(arr[i, k]);
                            }
                        }
                    }
                    if (k > 1)
                    {
                        Bocks.Add(list);
                        NullPositions.Add(emptyPositions);
                    }
                }
                fallBack = null;
            }
            catch
            {
                GoWithFallBack(arr);
            }
        }
        /// <summary>
        /// Returns false for every grid, so the constructor always goes on to the size check.
        /// </summary>
        private bool SkipOptimization(object[,] arr)
        {
            return false;
        }
        /// <summary>
        /// Keeps the caller's array reference and clears the split fields, so GetValuesArray later
        /// returns that same array object.
        /// </summary>
        private void GoWithFallBack(object[,] arr)
        {
            fallBack = arr;
            Labels = null;
            Headers = null;
            NullPositions = null;
            Bocks = null;
        }
        /// <summary>
        /// Returns the stored grid if it was kept whole. Otherwise it builds a new array whose
        /// width is the number of stored value columns plus two, for columns 0 and 1.
        /// </summary>
        public object[,] GetValuesArray()
        {
            if (fallBack != null) return fallBack;
            if (Labels == null) return null;

            int len1 = Labels.GetLength(0);
            int len2 = Bocks.Count + 2;
            object[,] arr = new object[len1, len2];
            for (int i = 0; i < len1; i++)
            {
                arr[i, 1] = Labels[i];
            }
            for(int j = 0; j<len2; j++)
            {
                arr[1, j] = Headers[j];
            }
            // Each column is refilled by walking rows from 2 and merging its two lists: when the
            // next recorded null row equals i, null is written, otherwise the next stored value.
            // With null rows [3] and values [a, b], row 2 gets a, row 3 null and row 4 b.
            for (int j = 2; j < len2; j++)
            {
                int iBocks = 0;
                int iNull = 0;
                for (int i = 2; i < len1; i++)
                {
                    if(NullPositions[j-2].Count > iNull && NullPositions[j-2][iNull] == i)
                    {
                        arr[i, j] = null;
                        iNull++;
                    }
                    else
                    {
                        arr[i, j] = Bocks[j - 2][iBocks];
                        iBocks++;
                    }
                }
            }

            return arr;
        }
	}
    /// <summary>
    /// Carries column and row attributes, the value grid, information for each cell, server timing
    /// and an error code. Every setter calls NotifyPropertyChanged with its property name.
    /// </summary>
    [Serializable, XmlRoot(Namespace = "http://jalmenia.com/Schemas/"), DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class LayoutResponse : SelectResponse
    {
        private List<CellInfo> m_CellsInfo;
        /// <summary>
        /// Index of CellsInfo by row and then by column, built on the first lookup. It is
        /// NonSerialized, so after binary deserialization it is rebuilt from CellsInfo.
        /// </summary>
        [NonSerialized]
        private ConcurrentDictionary<int, ConcurrentDictionary<int, CellInfo>> m_ProcessedCellsInfo;
        private SpreadColAttribute[] m_SpreadColAttributes;
        /// <summary>
        /// The array itself is not binary-serialized; spreadRowSerializationContainer carries it,
        /// and the getter rebuilds the array whenever this field is null.
        /// </summary>
        [NonSerialized]
        private SpreadRowAttribute[] m_SpreadRowAttributes;
        private SpreadRowSerializationContainer spreadRowSerializationContainer;
        [NonSerialized]
        private object[,] m_Values;
        private ValuesSerializationContainer valuesSerializationContainer;
        /// <summary>
        /// -1 is what ErrorCode reports, cast to BoardErrorCodes, until it is assigned.
        /// </summary>
        private int _errorCode = -1;
        [DataMember]
        public SpreadColAttribute[] SpreadColAttributes
        {
            get
            {
                return this.m_SpreadColAttributes;
            }
            set
            {
                this.m_SpreadColAttributes = value;
                this.NotifyPropertyChanged("SpreadColAttributes");
            }
        }
        [DataMember]
        public SpreadRowAttribute[] SpreadRowAttributes
        {
            get
            {
                // First read after deserialization: the container is turned back into an array and
                // cached, and later reads return the cached array.
                if (m_SpreadRowAttributes == null)
                {
                    if (spreadRowSerializationContainer != null)
                    {
                        m_SpreadRowAttributes = spreadRowSerializationContainer.GetSpreadRowAttributeArray();
                    }
                    else
                    {
                        m_SpreadRowAttributes = null;
                    }
                }
                return this.m_SpreadRowAttributes;
            }
            set
            {
                // The container is rebuilt on every assignment, so the cached array and the
                // container describe the same rows; assigning null yields a container whose arrays
                // are all null.
                spreadRowSerializationContainer = new SpreadRowSerializationContainer(value);
                this.m_SpreadRowAttributes = value;
                this.NotifyPropertyChanged("SpreadRowAttributes");
            }
        }
        [XmlIgnore]
        public object[,] Values
        {
            get
            {
                // Same lazy rebuild as SpreadRowAttributes: the grid is restored from its
                // container once and then cached.
                if (m_Values == null)
                {
                    if (valuesSerializationContainer != null)
                    {
                        m_Values = valuesSerializationContainer.GetValuesArray();
                    }
                    else
                    {
                        m_Values = null;
                    }
                }
                return this.m_Values;
            }
            set
            {
                // Assigning rebuilds the container, which either splits the grid or keeps a
                // reference to it; assigning null leaves a container that restores to null.
                valuesSerializationContainer = new ValuesSerializationContainer(value);
                this.m_Values = value;
                this.NotifyPropertyChanged("Values");
            }
        }
        /// <summary>
        /// Values has no DataMember, so data contract serialization sees the grid only through this
        /// jagged form.
        /// </summary>
        [DataMember]
        public object[][] ValuesSerialize
        {
            get
            {
                if (Values == null) return null;
                // Every read builds a new jagged array, so changing it does not change Values.
                object[][] Values1 = new object[Values.GetLength(0)][];
                for (int i = 0; i < Values1.GetLength(0); i++)
                {
                    Values1[i] = new object[Values.GetLength(1)];
                    for (int j = 0; j < Values1[i].Length; j++)
                    {
                        Values1[i][j] = this.Values[i, j];
                    }
                }
                return Values1;
            }
            set
            {
                if (value == null)
                {
                    Values = null;
                }
                else
                {
                    // The width comes from the first non-null row. Every row must be non-null and
                    // at least that long, or the copy throws; longer rows are cut to that width.
                    // For rows of length 3, 3 and 5, the grid is 3 wide.
                    int max = -1;
                    for (int i = 0; i < value.Length; i++)
                    {
                        if (value[i] != null)
                        {
                            max = value[i].Length;
                            break;
                        }
                    }
                    // Thrown when the jagged array has no rows or all of its rows are null.
                    if (max == -1) throw new Exception(BoardUtilities.Globalization.Localize.Me("ValuesSerialize is not a square matrix and cannot be converted to a multidimensional array."));
                    var values = new object[value.Length, max];
                    for (int i = 0; i < values.GetLength(0); i++)
                    {
                        for (int j = 0; j < values.GetLength(1); j++)
                        {
                            values[i, j] = value[i][j];
                        }
                    }
                    // Going through the Values setter rebuilds the values container too and raises
                    // its notification before the one for ValuesSerialize.
                    Values = values;
                }
                this.NotifyPropertyChanged("ValuesSerialize");
            }
        }
        [DataMember]
        public List<CellInfo> CellsInfo
        {
            get
            {
                // Never returns null: a missing list is created and kept on the first read.
                return m_CellsInfo ?? (m_CellsInfo = new List<CellInfo>());
            }
            set
            {
                this.m_CellsInfo = value;
                this.NotifyPropertyChanged("CellsInfo");
            }
        }
        private TimeSpan m_ServerExecutionTime;
        public TimeSpan ServerExecutionTime
        {
            get
            {
                return m_ServerExecutionTime;
            }
            set
            {
                m_ServerExecutionTime = value;
                this.NotifyPropertyChanged("ServerExecutionTime");
            }
        }
        public BoardErrorCodes ErrorCode
        {
            get
            {
                return (BoardErrorCodes)this._errorCode;
            }
            set
            {
                this._errorCode = (int)value;
                this.NotifyPropertyChanged("ErrorCode");
            }
        }
        /// <summary>
        /// Returns null when the index has no entry for that row and column.
        /// </summary>
        public CellInfo GetCellInfo(int row, int col)
        {
            ConcurrentDictionary<int, ConcurrentDictionary<int, CellInfo>> cellsInfo = GetProcessedCellsInfo();
            if (cellsInfo.ContainsKey(row) && cellsInfo[row].ContainsKey(col))
            {
                return cellsInfo[row][col];
            }
            return null;
        }

        private ConcurrentDictionary<int, ConcurrentDictionary<int, CellInfo>> GetProcessedCellsInfo()
        {
            // Locking this instance keeps two concurrent first callers from building the index
            // twice; the lock is taken on every call, not only the first.
            lock (this)
            {
                if (this.m_ProcessedCellsInfo == null)
                {
                    this.m_ProcessedCellsInfo = new ConcurrentDictionary<int, ConcurrentDictionary<int, CellInfo>>();
                    // When CellsInfo has several entries for the same row and column, the first
                    // one is kept and later ones are ignored. The index is built once, so entries
                    // added to CellsInfo afterwards do not appear in it.
                    foreach (CellInfo info in this.CellsInfo)
                    {
                        if (!this.m_ProcessedCellsInfo.ContainsKey(info.Row))
                        {
                            this.m_ProcessedCellsInfo.TryAdd(info.Row, new ConcurrentDictionary<int, CellInfo>());
                        }
                        if (!this.m_ProcessedCellsInfo[info.Row].ContainsKey(info.Column))
                        {
                            this.m_ProcessedCellsInfo[info.Row].TryAdd(info.Column, info);
                        }
                    }
                }

                return this.m_ProcessedCellsInfo;
            }
        }
    }
    /// <summary>
    /// Lock flags and a suggested value for one cell, addressed by Row and Column, which
    /// LayoutResponse uses as its index keys.
    /// </summary>
    [Serializable(), DataContract(Namespace = "http://jalmenia.com/Schemas/"), XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class CellInfo
    {
        [DataMember()]
        public int Row { get; set; }
        [DataMember()]
        public int Column { get; set; }
        [DataMember()]
        public bool IsLocked { get; set; }
        [DataMember()]
        public bool IsLockedTotal { get; set; }
        [DataMember()]
        public object SuggestedValue { get; set; }
    }
    [Serializable, XmlRoot(Namespace = "http://jalmenia.com/Schemas/"), DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class BLOBType
    {
        [DataMember]
        public int pagf { get; set; }
        [DataMember]
        public int f { get; set; }
        [DataMember]
        public int DDv { get; set; }

        private List<TypedPair<int, int>> m_BLOBEntities;
        [DataMember]
        public List<TypedPair<int, int>> BLOBEntities
        {
            // Never returns null: an empty list is created and kept on the first read.
            get { return this.m_BLOBEntities ?? (this.m_BLOBEntities = new List<TypedPair<int, int>>()); }
            set { this.m_BLOBEntities = value; }
        }

        /// <summary>
        /// Returns new copies of the pairs, with First passed as the entity index and Second as the
        /// element index, whose entity is not in axisIdxs and that are not selected in the page
        /// filters for the database. axisIdxs must not be null; filters may be.
        /// </summary>
        public List<BoardUtilities.TypedPair<int, int>> GetFilteredBLOBEntities(List<int> axisIdxs, string database, ClientFilters filters)
        {
            var ret = new List<BoardUtilities.TypedPair<int, int>>();
            foreach(var pair in BLOBEntities)
            {
                if (!axisIdxs.Contains(pair.First) && !IsEntityInPages(pair.First, pair.Second, database, filters))
                {
                    ret.Add(new BoardUtilities.TypedPair<int,int>(pair.First, pair.Second));
                }
            }
            return ret;
        }

        /// <summary>
        /// True only when filters exist, Pages has a non-null entry for the database, and the first
        /// page for the entity lists the element. If any of these fails the result is false, so the
        /// caller keeps the pair.
        /// </summary>
        private bool IsEntityInPages(int entityIdx, int elementIdx, string database, ClientFilters filters)
        {
            if (filters != null && filters.Pages.ContainsKey(database) && filters.Pages[database] != null)
            {
                // Only the first page whose EntityIdx matches is checked; later pages for the same
                // entity are ignored.
                var PageToCheck = filters.Pages[database].FirstOrDefault(x=>x.EntityIdx == entityIdx);
                if (PageToCheck != null)
                {
                    return PageToCheck.ElementsList.Any(x=>x.ElementIdx == elementIdx);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            
        }

        /// <summary>
        /// Joins the database name with the decimal text of pagf, f and DDv, with no separators:
        /// database "Main" with values 1, 23 and 4 gives "Main1234".
        /// </summary>
        public string GetStringForHash(string database)
        {
            return database + pagf + f + DDv ;
        }
    }
}
