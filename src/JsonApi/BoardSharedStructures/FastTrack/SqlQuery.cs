/*
 * Models a FastTrack import configuration that is round-tripped as XML. FastTrackConfiguration
 * holds a year range and a list of Query objects, with SqlQuery as the concrete kind. Each
 * SqlQuery holds SQLField columns, joins, table positions and QuerySettings. The XmlInclude
 * attributes let XmlSerializer handle derived instances in base-typed members. Validate checks the
 * database name, the year range, that at least one query exists, and that every Desc field pairs
 * with a Code field. Its failures use the SqlFederator exception hierarchy.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BoardUtilities;
using BoardUtilities.Globalization;
using BoardSharedStructures.DBManagement;

namespace BoardSharedStructures.FastTrack
{
    /// <summary>
    /// Root of the federator exceptions; catching SqlFederatorValidationException also catches the
    /// time-range, protocol and settings kinds.
    /// </summary>
    public class SqlFederatorException : Exception
    {
        public SqlFederatorException(string msg) : base(msg) { }
    }

    public class SqlFederatorValidationException : SqlFederatorException
    {
        public SqlFederatorValidationException(string msg) : base(msg) { }
    }

    public class SqlFederatorTimeRangeValidationException: SqlFederatorValidationException
    {
        public SqlFederatorTimeRangeValidationException(string msg) : base(msg) {}
    }

    public class SqlFederatorProtocolValidationException : SqlFederatorValidationException
    {
        public SqlFederatorProtocolValidationException(string msg) : base(msg) {}
    }

    public class SqlFederatorSettingsValidationException : SqlFederatorValidationException
    {
        public SqlFederatorSettingsValidationException(string msg) : base(msg) {}
    }

    /// <summary>
    /// XmlInclude lets XmlSerializer write and read ASCIIField and SQLField instances where a
    /// QueryField is declared.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ASCIIField))]
    [XmlInclude(typeof(SQLField))]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class QueryField
    {
        private FieldMode _mode;

        public string FieldName { get; set; }
        public string AsName { get; set; }
        public FieldType FieldType { get; set; }
        public int Idx { get; set; }

        public FieldMode Mode
        {
            get
            {
                    return this._mode;
            }

            set
            {
                   this._mode = value;
            }
        }
    }

    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class SQLField: QueryField, IQueryBuilderField
    {
        public string SQLTable { get; set; }
        public string SQLLib { get; set; }
        public string SQLfield { get; set; }
        public string SQLExpB { get; set; }
        public bool IsRolap { get; set; }
        public int RolapProtocolIdx { get; set; }

         /// <summary>
         /// Maps FieldType to the reader type: Date becomes DATE, Measure becomes CUBE, and Desc
         /// becomes DESC. Code, Ignore and any other value become CODE.
         /// </summary>
         DBManagerDataReaderFieldTypeEnum IQueryBuilderField.Type
        {
            get
            {
                switch (this.FieldType)
                {
                    case FieldType.Ignore:
                         return DBManagerDataReaderFieldTypeEnum.CODE;
                    case FieldType.Date:
                        return DBManagerDataReaderFieldTypeEnum.DATE;
                    case FieldType.Measure:
                        return DBManagerDataReaderFieldTypeEnum.CUBE;
                    case FieldType.Code:
                        return DBManagerDataReaderFieldTypeEnum.CODE;
                    case FieldType.Desc:
                        return DBManagerDataReaderFieldTypeEnum.DESC;
                }

                return DBManagerDataReaderFieldTypeEnum.CODE;
            }
        }
        /// <summary>
        /// The interface's sum flag, size and SQL type are constants: false, 0 and 0.
        /// </summary>
        bool IQueryBuilderField.FlagSum { get { return false; } }
        public int SqlSize { get { return 0; } }
        string IQueryBuilderField.SqlExpB { get { return this.SQLExpB; } }
        string IQueryBuilderField.SqlLib { get { return this.SQLLib; } }
        string IQueryBuilderField.SqlTable { get { return this.SQLTable; } }
        public int SqlType { get { return 0; } }
        string IQueryBuilderField.SqlField { get { return this.SQLfield; } }
    }

    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class ASCIIField : QueryField
    {
        public int Start { get; set; }
        public int Length { get; set; }
    }

    [Serializable]
    [XmlInclude(typeof(SqlQuery))]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public abstract class Query
    {
        public string QueryTitle { get; set; }
        public bool IsMeasure { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// CubeDataType is stored as the int CubeDataTypeSerialize, and any value of zero or below
        /// reads back as Single. A new instance, which holds 0, therefore reports Single.
        /// </summary>
        [XmlIgnore]
        public DataTypeEnum CubeDataType { get { return CubeDataTypeSerialize > 0 ? (DataTypeEnum)CubeDataTypeSerialize : DataTypeEnum.Single; } set { CubeDataTypeSerialize = (int)value; } }
        public int CubeDataTypeSerialize { get; set; }
        public QuerySettings Settings { get; set; }
        public CubeModeEnum CubeMode { get; set; }
        public int ProtocolIdxMOLAP { get; set; }
        public int ProtocolIdxROLAP { get; set; }
        public short VersionsCount { get; set; }
 
        /// <summary>
        /// Returns whether the query has enough content to be used; see SqlQuery.IsSet.
        /// </summary>
        public abstract bool IsSet();
    }

    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class SqlQuery : Query
    {
        public ProtocolConnection Connection { get; set; }
        public string SQLCommand { get; set; }
        public byte SqlJoinMode { get; set; }
        public string SqlWhere { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GenericSerializableHashtable<string, Point> TablePositions { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<SQLField> Fields { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<SqlJoin> SqlJoins { get; set; }

        /// <summary>
        /// Array views of the lists: the getter copies into a new array, the setter replaces the
        /// list, and null passes through in both directions.
        /// </summary>
        [XmlIgnore]
        public SQLField[] FieldsSerialize { get { return Fields == null ? null : Fields.ToArray(); } set { Fields = value == null ? null : value.ToList(); } }
        [XmlIgnore]
        public SqlJoin[] SqlJoinsSerialize { get { return SqlJoins == null ? null : SqlJoins.ToArray(); } set { SqlJoins = value == null ? null : value.ToList(); } }

        /// <summary>
        /// Starts every collection and Settings non-null, so IsSet and Validate can read Fields
        /// directly.
        /// </summary>
        public SqlQuery ()
        {
            this.Fields = new List<SQLField>();
            this.SqlJoins = new List<SqlJoin>();
            this.TablePositions = new GenericSerializableHashtable<string, Point>();
            Settings = new QuerySettings();
        }

        /// <summary>
        /// Builds one SQLField per column by splitting the column name on '.'. One part means the
        /// field belongs to the DataTable's own table. Two parts are table.field, and three are
        /// lib.table.field, so "dbo.Sales.Amount" gives lib dbo, table Sales and field Amount. A
        /// null or column-less table yields an empty list.
        /// </summary>
        public static List<SQLField> ParseDataTable(DataTable dataTable)
        {
            List<SQLField> res = new List<SQLField>();

            if (dataTable == null || dataTable.Columns.Count == 0)
            {
                return res;
            }

            foreach (DataColumn column in dataTable.Columns)
            {
                string lib = string.Empty;
                string sqltable = string.Empty;
                string sqlfield = string.Empty;
                string[] split = column.ColumnName.Split('.');
                if (split.Length == 1)
                {
                    lib = string.Empty;
                    sqltable = column.Table.TableName;
                    sqlfield = split[0];
                }
                else if (split.Length == 2)
                {
                    lib = string.Empty;
                    sqltable = split[0];
                    sqlfield = split[1];
                }
                else if (split.Length == 3)
                {
                    lib = split[0];
                    sqltable = split[1];
                    sqlfield = split[2];
                }

                // SQLExpB keeps the full column name. A name with more than three parts leaves
                // lib, table and field empty.
                SQLField field = new SQLField(){ FieldName = sqlfield, SQLTable = sqltable, SQLfield = sqlfield, SQLLib = lib, SQLExpB = column.ColumnName};

                res.Add(field);
            }

            return res;
        }

        public override bool IsSet()
        {
            // True when the command has non-whitespace text or at least one field is defined.
            return (SQLCommand != null && !string.IsNullOrWhiteSpace(SQLCommand.Trim())) || this.Fields.Count > 0;
        }
    }

    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class FastTrackConfiguration
    {
        private List<Query> _queries;

        public FastTrackConfiguration()
        {
            // The default range is the current year to the current year.
            DbTime =
                new DBManager_TimeProperties()
                    {
                        YearFrom = (short) DateTime.Now.Year, YearTo = (short) DateTime.Now.Year
                    };
            this.Queries = new List<Query>();
        }

        public DBManager_TimeProperties DbTime { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Query> Queries 
        { 
            get
            {
                return this._queries;
            }

            set
            {
                this._queries = value;
            }
        }

        [XmlIgnore]
        public Query[] QueriesSerialize { get { return this._queries == null ? null : this._queries.ToArray(); } set { this._queries = value == null ? null : value.ToList(); } }

        public void Validate(string targetDatabaseName)
        {
            // The name must be non-blank and usable as a file name. Both of these failures are
            // raised as SqlFederatorTimeRangeValidationException.
            if (string.IsNullOrWhiteSpace(targetDatabaseName))
            {
                throw new SqlFederatorTimeRangeValidationException(Localize.Me("database name cannot be empty."));
            }

            if (Path.GetInvalidFileNameChars().Any((c) => targetDatabaseName.Contains(c)))
            {
                throw new SqlFederatorTimeRangeValidationException(Localize.Me("database name contains invalid characters."));
            }

            // Equal years pass; only a start year later than the end year fails.
            if (this.DbTime.YearFrom > this.DbTime.YearTo)
            {
                throw new SqlFederatorTimeRangeValidationException(Localize.Me("starting year must be less than ending year."));
            }

            if (this.Queries.Count == 0)
            {
                throw new SqlFederatorProtocolValidationException(Localize.Me("no query configured."));
            }

            // Only SqlQuery entries are checked. The first Desc field with no matching Code field
            // in the same query fails validation. With a Code field named "CUST" and an empty
            // AsName, a Desc field whose AsName is "CUST" passes, but "CUSTOMER" fails.
            foreach (SqlQuery query in this.Queries.OfType<SqlQuery>())
            {
                SQLField matchingField = query.Fields.FirstOrDefault(x => (x.FieldType == FieldType.Desc) && !query.Fields.Any(y => (y.FieldType == FieldType.Code && FieldNameMatch(y, x))));
                if (matchingField != null)
                {
                    throw new SqlFederatorProtocolValidationException(string.Format(Localize.Me("The field '{0}' in the query '{1}' must have a valid AsName."), matchingField.FieldName, query.QueryTitle));
                }
            }
        }

        /// <summary>
        /// Uses the code field's AsName when it has one and its FieldName otherwise, and compares
        /// that with the desc field's AsName, case-sensitively.
        /// </summary>
        private static bool FieldNameMatch(SQLField codeField, SQLField descField)
        {
            if (!string.IsNullOrWhiteSpace(codeField.AsName))
            {
                return codeField.AsName == descField.AsName;
            }

            return codeField.FieldName == descField.AsName;
        }

        public string ToXML()
        {
            XmlSerializer lSerializer = new XmlSerializer(typeof(FastTrackConfiguration));

            using (StringWriter w = new StringWriter())
            {
                // Flush pushes the XmlWriter's buffered output into the StringWriter before
                // ToString reads it.
                XmlWriter xw = XmlWriter.Create(w);

                lSerializer.Serialize(xw, this);
                xw.Flush();

                return w.ToString();
            }
        }

        public void SaveToXML(string path)
        {
            try
            {
                // Any existing file is deleted before a new one is written. Only IOException is
                // wrapped in BoardServerException; other exceptions reach the caller unchanged.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                SerializationHelper.SerializeToXmlFile<FastTrackConfiguration>(this, path);
            }
            catch (IOException io)
            {
                throw new BoardServerException(io);
            }
        }

        public static FastTrackConfiguration LoadFromXML(string path)
        {
            try
            {
                // A missing file raises PathNotFound rather than returning null.
                if (File.Exists(path))
                {
                    return SerializationHelper.DeserializeFromXmlFile<FastTrackConfiguration>(path);
                }
                
                throw new BoardServerException(BoardErrorCodes.PathNotFound);
            }
            catch (IOException io)
            {
                throw new BoardServerException(io);
            }
        }
        public static List<string> LoadFileList(string basePath)
        {
            try
            {
                if (Directory.Exists(basePath))
                {
                    // Returns the base names of the *.ftk files at the top level of basePath, or
                    // an empty list when the folder does not exist.
                    return new List<string>(Directory.GetFiles(basePath, "*.ftk")).Select(f => Path.GetFileNameWithoutExtension(f)).ToList();
                }
                
                return new List<string>();
            }
            catch (IOException io)
            {
                throw new BoardServerException(io);
            }
        }
    }

    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class QuerySettings
    {
        public int SampleTopNr { get; set; }

        public bool SampleMode { get; set; }

        public bool LoadEntities { get; set; }

        public bool CreateHierarchies { get; set; }


        public bool ScanForSparsity { get; set; }

        public double MaxItemNrMultiplier { get; set; }

        public double SparsityUpperLimit { get; set; }

        public CubeVersionsCreationMode AggregatedVersions { get; set; }

        /// <summary>
        /// Defaults: sampling is off with a sample size of 100, entities and hierarchies are
        /// loaded, the sparsity scan is on with upper limit 0 and multiplier 1.2, and aggregated
        /// versions are Off.
        /// </summary>
        public QuerySettings ()
        {
            this.SampleTopNr = 100;
            this.SampleMode = false;
            this.LoadEntities = true;
            this.CreateHierarchies = true;
            this.MaxItemNrMultiplier = 1.2;
            this.SparsityUpperLimit = 0;
            this.ScanForSparsity = true;
            this.AggregatedVersions = CubeVersionsCreationMode.Off;
        }
    }
}
