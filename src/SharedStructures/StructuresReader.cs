/*
 * Defines the serializable settings objects for data-read protocols. A base protocol carries run
 * flags, record counters, timing text and ETL formulas. An ODBC variant adds SQL joins, filters,
 * fields and a connection, and has ROLAP and drill-through subclasses. A file-based ASCII variant
 * adds CSV, HTTP and connector options. Persisted properties are marked for both XmlSerializer and
 * DataContractSerializer, and XmlInclude and KnownType let derived protocols round-trip through
 * base-typed references. Collection and connection properties create their value on first read
 * instead of returning null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;
using BoardUtilities;

namespace BoardSharedStructures
{
    #region DataReadProtocol

    /// <summary>
    /// Common ancestor for all data-read protocols.
    /// </summary>

    [XmlInclude(typeof(ODBCDataReadProtocol))]
    [XmlInclude(typeof(AsciiDataReadProtocol))]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [KnownType(typeof(ODBCDataReadProtocol))]
    [KnownType(typeof(AsciiDataReadProtocol))]
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public class DataReadProtocol : IServerActionResponse, IIdxItem, Grouping.IItem, Grouping.ITreeListViewItem, INotifyPropertyChanged
    {
        /// <summary>
        /// Title starts empty rather than null, so ToString on a freshly constructed protocol
        /// yields an empty string.
        /// </summary>
        private string m_Title = string.Empty;

        private string m_LastDate = string.Empty;
        private string m_Elapsed = string.Empty;

        private int m_Idx;

        private List<ETLFormula> m_ETLFormulas;
        /// <summary>
        /// The flag is stored on its own and is not computed from ETLFormulas; setting either one
        /// leaves the other unchanged.
        /// </summary>
        private bool m_HasETLFormulas;

        [XmlAttribute]
        [DataMember]
        public int ValidRec
        {
            get { return m_ValidRec; }
            set { m_ValidRec = value; }
        }

        /// <summary>
        /// Backing field for the Execute property.
        /// </summary>
        private bool m_Do;
        private bool m_OnErrorStop;
        private bool m_Log;
        private int m_ValidRec;
        private int m_DiscRec;
        /// <summary>
        /// AssignedPosition and AssignedGroup are XmlIgnore and carry no DataMember, so their
        /// values live in memory only and are left out of both XML and data-contract output.
        /// </summary>
        private int m_AssignedPosition;
        private string m_AssignedGroup;

        [XmlAttribute]
        [DataMember]
        public int DiscRec
        {
            get { return m_DiscRec; }
            set { m_DiscRec = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string LastDate
        {
            get { return m_LastDate; }
            set { m_LastDate = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string Elapsed
        {
            get { return m_Elapsed; }
            set { m_Elapsed = value; }
        }

        [XmlAttribute]
        [DataMember]
        public bool Execute
        {
            get { return m_Do; }
            set { m_Do = value; }
        }

        [XmlAttribute]
        [DataMember]
        public bool OnErrorStop
        {
            get { return m_OnErrorStop; }
            set { m_OnErrorStop = value; }
        }

        [XmlAttribute]
        [DataMember]
        public bool Log
        {
            get { return m_Log; }
            set { m_Log = value; }
        }

        [XmlAttribute]
        [DataMember]
        public bool HasETLFormulas
        {
            get { return m_HasETLFormulas; }
            set { m_HasETLFormulas = value; }
        }

        [DataMember]
        public List<ETLFormula> ETLFormulas
        {
            // Creates and keeps an empty list on first read, so callers can add formulas directly.
            // A null assigned through the setter is replaced on the next read. This also covers
            // data-contract deserialization, which runs neither constructors nor field
            // initializers.
            get
            {
                if (m_ETLFormulas == null)
                    m_ETLFormulas = new List<ETLFormula>();
                return m_ETLFormulas;
            }
            set { m_ETLFormulas = value; }
        }

        [XmlAttribute]
        [DataMember]
        public int Idx
        {
            get { return m_Idx; }
            set { m_Idx = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        /// <summary>
        /// Unlike the persisted properties above, these two setters raise PropertyChanged on every
        /// assignment, even when the value does not change.
        /// </summary>
        [XmlIgnore]
        public int AssignedPosition
        {
            get { return m_AssignedPosition; }
            set
            {
                m_AssignedPosition = value;
                NotifyPropertyChanged("AssignedPosition");
            }
        }

        [XmlIgnore]
        public string AssignedGroup
        {
            get { return m_AssignedGroup; }
            set
            {
                m_AssignedGroup = value;
                NotifyPropertyChanged("AssignedGroup");
            }
        }


        public DataReadProtocol()
        {
        }

        /// <summary>
        /// Returns Title unchanged, which is empty for a newly constructed protocol.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// The field: NonSerialized target keeps the attached handlers out of binary serialization,
        /// so subscribers are not serialized along with the protocol.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name only when at least one handler is attached;
        /// with no handlers it does nothing. Subclasses call it from their own setters.
        /// </summary>
        protected void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
    #endregion

    #region ETLFormula
    /// <summary>
    /// One formula text placed by Row and Col. Formula starts empty and both coordinates start at
    /// zero when constructed.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public class ETLFormula
    {
        private int row;
        private int col;

        [DataMember]
        [XmlAttribute]
        public int Row { get { return row; } set { row = value; } }

        [XmlAttribute]
        [DataMember]
        public int Col { get { return col; } set { col = value; } }

        private string formula = string.Empty;

        [XmlAttribute]
        [DataMember]
        public string Formula { get { return formula; } set { formula = value; } }
    }
    #endregion

    #region DataReaderFile
    /// <summary>
    /// Adds only a constructor that sets the inherited Path; the parameterless constructor stays
    /// available for serializers.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public class DataReaderFile : BoardFile
    {
        public DataReaderFile()
	    {
	    }

        public DataReaderFile(string path)
        {
            Path = path;
        }
    }
    #endregion

    #region SqlJoin
    /// <summary>
    /// One join between a left and a right column, each given as library, table and field. All six
    /// parts start as empty strings when constructed.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public class SqlJoin
    {
        private string m_LLib = string.Empty;
        private string m_LTable = string.Empty;
        private string m_LField = string.Empty;

        private string m_RLib = string.Empty;
        private string m_RTable = string.Empty;
        private string m_RField = string.Empty;

        [XmlAttribute]
        [DataMember]
        public string LLib
        {
            get { return m_LLib; }
            set { m_LLib = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string LTable
        {
            get { return m_LTable; }
            set { m_LTable = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string LField
        {
            get { return m_LField; }
            set { m_LField = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string RLib
        {
            get { return m_RLib; }
            set { m_RLib = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string RTable
        {
            get { return m_RTable; }
            set { m_RTable = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string RField
        {
            get { return m_RField; }
            set { m_RField = value; }
        }

        /// <summary>
        /// Builds a new TableHeader on every read, so two reads give objects that are equal by
        /// value but distinct.
        /// </summary>
        [XmlIgnore]
        public TableHeader LeftTableHeader
        {
            get
            {
                return new TableHeader(m_LLib, m_LTable);
            }
        }

        [XmlIgnore]
        public TableHeader RightTableHeader
        {
            get
            {
                return new TableHeader(m_RLib, m_RTable);
            }
        }

        /// <summary>
        /// Uses TableHeader.ToString plus a dot and the field. With an empty library, table Sales
        /// and field Id this gives Sales.Id; with library dbo it gives dbo.Sales.Id.
        /// </summary>
        [XmlIgnore]
        public string LeftJoinToString
        {
            get { return new TableHeader(m_LLib, m_LTable) + "." + m_LField; }
        }

        [XmlIgnore]
        public string RightJoinToString
        {
            get { return new TableHeader(m_RLib, m_RTable) + "." + m_RField; }
        }
    }
    #endregion

    #region TableHeader
    /// <summary>
    /// Identifies a table by an optional library and a name. Value-based Equals and GetHashCode let
    /// equal headers match in sets and dictionary keys.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public class TableHeader
    {
        private string m_Lib;
        private string m_Name;

        [XmlAttribute]
        [DataMember]
        public string Lib
        {
            get { return m_Lib; }
            set { m_Lib = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public TableHeader(string lib, string name)
        {
            m_Lib = lib;
            m_Name = name;
        }

        /// <summary>
        /// Two headers are equal when Lib and Name both match by ordinal, case-sensitive
        /// comparison. Any other argument, including null, falls back to reference equality and so
        /// is not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var t = obj as TableHeader;
            if (t != null)
                return m_Lib.Equals(t.m_Lib) && m_Name.Equals(t.m_Name);

            return base.Equals(obj);
        }

        /// <summary>
        /// XOR of the two part hashes gives equal headers equal hashes, in step with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return m_Lib.GetHashCode() ^ m_Name.GetHashCode();
        }

        /// <summary>
        /// Drops the library and its dot when Lib is null or empty. For example, an empty Lib with
        /// Orders gives Orders, and sales with Orders gives sales.Orders.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(m_Lib))
                return m_Name;

            return m_Lib + "." + m_Name;
        }
    }
    #endregion

    #region ProtocolConnection

    /// <summary>
    /// Connection settings held by an ODBC protocol. The four string fields start empty when
    /// constructed, and the auto-properties start at their type defaults.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    public class ProtocolConnection : IServerActionResponse
    {
        private string m_ConName = string.Empty;
        private string m_ConPassword = string.Empty;
        private string m_ConUserName = string.Empty;
        private string m_ConConnectionString = string.Empty;

        [XmlAttribute]
        [DataMember]
        public bool UseTransactionalPager { get; set; }

        [XmlAttribute]
        [DataMember]
        public string ConName
        {
            get { return m_ConName; }
            set { m_ConName = value; }
        }

        [DataMember]
        [XmlAttribute]
        public string ConUserName
        {
            get { return m_ConUserName; }
            set { m_ConUserName = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string ConPassword
        {
            get { return m_ConPassword; }
            set { m_ConPassword = value; }
        }

        [DataMember]
        [XmlAttribute]
        public string ConConnectionString
        {
            get { return m_ConConnectionString; }
            set { m_ConConnectionString = value; }
        }

        [XmlAttribute]
        [DataMember]
        public bool ConPromptComplete { get; set; }

        [XmlAttribute]
        [DataMember]
        public int ConTimeOut { get; set; }

        [XmlAttribute]
        [DataMember]
        public byte ConRDBMStype { get; set; }

        /// <summary>
        /// Converts the persisted byte ConRDBMStype and carries no DataMember of its own. The
        /// getter parses the byte's decimal text: 3 becomes "3", then the enum member whose value
        /// is 3. Enum.Parse accepts numeric text even when no member has that value. The setter
        /// stores the enum cast to byte.
        /// </summary>
        public RDBMSType ConRDBMSEnum
        {
            get { return (RDBMSType) Enum.Parse(typeof (RDBMSType), ConRDBMStype.ToString()); }
            set
            {
                ConRDBMStype = (byte) value;
            }
        }


        [DataMember]
        [XmlAttribute]
        public bool ConDisableCounting { get; set; }

        [DataMember]
        [XmlAttribute]
        public bool ConDisableSampling { get; set; }

        /// <summary>
        /// Overwrites the connection string, user name and password with the literal text removed.
        /// ConName and every other setting are kept.
        /// </summary>
        public void SetAsRemoved()
        {
            ConConnectionString = "removed";
            ConUserName = "removed";
            ConPassword = "removed";
        }
    }
    #endregion

    #region ODBCDataReadProtocol

    /// <summary>
    /// Registering ROLAPDataReadProtocol here lets both serializers handle it through ODBC-typed
    /// references.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [XmlInclude(typeof(ROLAPDataReadProtocol))]
    [KnownType(typeof(ROLAPDataReadProtocol))]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    public class ODBCDataReadProtocol : DataReadProtocol
    {
        private List<SqlJoin> m_SqlJoin;
        private string m_SqlWhere = string.Empty;
        private string m_TablesFilter = string.Empty;

        /// <summary>
        /// SqlCastMode starts at 1 and SqlDateFormat at YYYYMMDD only for a constructed protocol.
        /// Data-contract deserialization skips these initializers, so members missing from the
        /// stream stay at type defaults.
        /// </summary>
        private byte m_SqlCastMode = 1;
        private byte m_SqlJoinMode;
        private byte m_SqlDateMode = 0;
        private string m_SqlDateFormat = "YYYYMMDD";
        private short m_SqlManual;
        private string m_SqlSelect = string.Empty;

        private List<ODBCDataReadField> m_Fields;
        private ProtocolConnection m_ProtocolConnection;


        /// <summary>
        /// Equality rests on Idx alone. Any ODBC protocol with the same Idx is equal, including
        /// ROLAP and drill-through ones, whatever its SQL, fields or connection. Other types fall
        /// back to reference equality, so an ASCII protocol with the same Idx is not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ODBCDataReadProtocol protocol = obj as ODBCDataReadProtocol;
            if (protocol != null)
                return protocol.Idx == Idx;

            return base.Equals(obj);
        }

        /// <summary>
        /// Hashing Idx keeps the hash in step with Idx-only Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Idx.GetHashCode();
        }

        [DataMember]
        public List<SqlJoin> SqlJoin
        {
            get
            {
                if (m_SqlJoin == null)
                    m_SqlJoin = new List<SqlJoin>();
                return m_SqlJoin;
            }
            set { m_SqlJoin = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string SqlWhere
        {
            get { return m_SqlWhere; }
            set { m_SqlWhere = value; }
        }

        [XmlAttribute]
        [DataMember]
        public byte SqlCastMode
        {
            get { return m_SqlCastMode; }
            set { m_SqlCastMode = value; }
        }

        [XmlAttribute]
        [DataMember]
        public byte SqlJoinMode
        {
            get { return m_SqlJoinMode; }
            set { m_SqlJoinMode = value; }
        }

        [XmlAttribute]
        [DataMember]
        public byte SqlDateMode
        {
            get { return m_SqlDateMode; }
            set { m_SqlDateMode = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string SqlDateFormat
        {
            get { return m_SqlDateFormat; }
            set
            {
                m_SqlDateFormat = value;
                NotifyPropertyChanged("SqlDateFormat");
            }
        }

        [XmlAttribute]
        [DataMember]
        public short SqlManual
        {
            get { return m_SqlManual; }
            set { m_SqlManual = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string SqlSelect
        {
            get { return m_SqlSelect; }
            set
            {
                m_SqlSelect = value;
                NotifyPropertyChanged("SqlSelect");
            }
        }

        [XmlAttribute]
        [DataMember]
        public string TablesFilter
        {
            // Maps a null field, whether assigned through the setter or left by deserialization,
            // to an empty string on read.
            get { return m_TablesFilter ?? String.Empty; }
            set
            {
                m_TablesFilter = value;
                NotifyPropertyChanged("TablesFilter");
            }
        }

        /// <summary>
        /// Creates a default connection on first read and keeps it, so settings written through the
        /// returned object stay on this protocol.
        /// </summary>
        [DataMember]
        public ProtocolConnection ProtocolConnection
        {
            get
            {
                if (m_ProtocolConnection == null)
                    m_ProtocolConnection = new ProtocolConnection();
                return m_ProtocolConnection;
            }
            set { m_ProtocolConnection = value; }
        }

        /// <summary>
        /// Same create-on-first-read pattern as SqlJoin: the list is stored once created, and a
        /// null assignment is replaced on the next read.
        /// </summary>
        [DataMember]
        public List<ODBCDataReadField> Fields
        {
            get
            {
                if (m_Fields == null)
                    m_Fields = new List<ODBCDataReadField>();
                return m_Fields;
            }
            set { m_Fields = value; }
        }
    }
    #endregion

    #region DrillThroughDataReadProtocol
    /// <summary>
    /// Adds no members; it differs from ODBCDataReadProtocol only by its type and inherits Idx-only
    /// equality.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public class DrillThroughDataReadProtocol : ODBCDataReadProtocol
    {
    }
    #endregion

    #region ROLAPDataReadProtocol
    /// <summary>
    /// Adds two integer settings to the ODBC protocol; both start at zero.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    public class ROLAPDataReadProtocol : ODBCDataReadProtocol
    {
        private int m_SqlBuffer;
        private byte m_SqlFeedMode;

        [XmlAttribute]
        [DataMember]
        public int SqlBuffer
        {
            get { return m_SqlBuffer; }
            set { m_SqlBuffer = value; }
        }

        [XmlAttribute]
        [DataMember]
        public byte SqlFeedMode
        {
            get { return m_SqlFeedMode; }
            set { m_SqlFeedMode = value; }
        }
    }
    #endregion

    #region AsciiDataReadProtocol
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    public class AsciiDataReadProtocol : DataReadProtocol
    {
        public static readonly string READALLFILES = "All";

        private string m_Path;
        private string m_Pattern;
        private DataReaderFile m_SelectedFile;
        private List<DataReaderFile> m_Files;
        private int m_AcrossEntityIdx;
        private int[] m_AcrossElementIdx;

        private List<AsciiDataReadField> m_Fields;

        [DataMember]
        [XmlAttribute]
        public bool TheobaldConnector { get; set; }

        [DataMember]
        [XmlAttribute]
        public string TheobaldConnectionName { get; set; }

        [DataMember]
        [XmlAttribute]
        public string TheobaldQuery { get; set; }
        
        [DataMember]
        [XmlAttribute]
        public bool BoardConnector { get; set; }
        
        [DataMember]
        [XmlAttribute]
        public string BoardConnectorQueryName { get; set; }
        
        /// <summary>
        /// CSVDelimiter is set only here, so a constructed protocol uses a semicolon. A
        /// data-contract deserialized one keeps whatever the stream holds, or null if the member is
        /// absent.
        /// </summary>
        public AsciiDataReadProtocol()
        {
            CSVDelimiter = ";";
        }

        [DataMember]
        [XmlAttribute]
        public bool CSVFirstRowAsHeader { get; set; }

        [DataMember]
        [XmlAttribute]
        public bool HTTPMode { get; set; }

        [DataMember]
        [XmlAttribute]
        public string Encoding { get; set; }

        [DataMember]
        [XmlAttribute]
        public bool CSVMode { get; set; }

        [DataMember]
        [XmlAttribute]
        public string CSVDelimiter { get; set; }

        [DataMember]
        [XmlAttribute]
        public string URL { get; set; }

        /// <summary>
        /// Same Idx-only equality as the ODBC protocol. An ODBC protocol with the same Idx fails
        /// the cast and falls back to reference equality, so it is not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            AsciiDataReadProtocol protocol = obj as AsciiDataReadProtocol;
            if (protocol != null)
                return protocol.Idx == Idx;

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return Idx.GetHashCode();
        }

        [XmlAttribute]
        [DataMember]
        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        [XmlAttribute]
        [DataMember]
        public string Pattern
        {
            get { return m_Pattern; }
            set { m_Pattern = value; }
        }

        [DataMember]
        public List<DataReaderFile> Files
        {
            // Creates and stores an empty list on first read, so repeated reads return the same
            // list until another is assigned.
            get { return m_Files ?? (m_Files = new List<DataReaderFile>()); }
            set { m_Files = value; }
        }

        [XmlAttribute]
        [DataMember]
        public int AcrossEntityIdx
        {
            get { return m_AcrossEntityIdx; }
            set { m_AcrossEntityIdx = value; }
        }

        [DataMember]
        public int[] AcrossElementIdx
        {
            // While unset, every read returns a fresh one-element array holding 0 that is not
            // stored, so writes into its elements are lost. Only an array assigned through the
            // setter is kept.
            get
            {
                if (m_AcrossElementIdx == null)
                    return new int[1];
                return m_AcrossElementIdx;
            }
            set { m_AcrossElementIdx = value; }
        }

        [DataMember]
        public List<AsciiDataReadField> Fields
        {
            get
            {
                if (m_Fields == null)
                    m_Fields = new List<AsciiDataReadField>();
                return m_Fields;
            }
            set { m_Fields = value; }
        }

        [DataMember]
        public DataReaderFile SelectedFile
        {
            get { return m_SelectedFile; }
            // Raises PropertyChanged for SelectedFile on every assignment. The file is stored as
            // given and is not checked against Files.
            set
            {
                m_SelectedFile = value;
                NotifyPropertyChanged("SelectedFile");
            }
        }
    }
    #endregion
}
