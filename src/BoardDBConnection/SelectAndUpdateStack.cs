/*
 * Pages through a query's rows and writes edits and new rows back through a `DbDataAdapter` with a
 * generated update command. `Init` must run first: it builds the provider-specific adapter and
 * command builder, fills the insert table's schema and looks up primary keys. When the schema has
 * no key but the table does, `Init` adds the key columns to the query and runs again.
 * `GetNextDataTable` then streams pages of `_pageSize` rows and flushes queued changes once the
 * reader runs out. `AddDataTable`, `GetEmptyRow` and `InsertRow` queue updates and inserts;
 * `Reset` closes the reader and flushes unless aborting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Data;
using BoardUtilities;
using BoardSharedStructures;
using System.Text.RegularExpressions;

namespace BoardDBConnection
{
    public sealed class SelectAndUpdateStack
    {
        /// <summary>
        /// The first match is treated as the main FROM clause, both for splicing in key columns and
        /// for finding the table name.
        /// </summary>
        private static readonly Regex regexFrom = new Regex("\\s{1,}FROM\\s{1,}", RegexOptions.IgnoreCase);
        private readonly RDBMSType m_RDBMSType;
         
        private readonly DbTransaction m_Transaction;
        private readonly DbConnection m_Conn;
        private string m_Query;
        /// <summary>
        /// Set by `Init` and null before it runs.
        /// </summary>
        private List<BoardUtilities.TypedPair<string, Type>> m_primaryKeys;

        /// <summary>
        /// Created in `Init`; every other method depends on it.
        /// </summary>
        private DbDataAdapter adp;

        private readonly List<DataTable> _tablesToUpdate = new List<DataTable>();
        private readonly DataTable _schemaTable = new DataTable();
        private DataTable _insertDataTable;
        private DbDataReader _reader;
        private readonly int _pageSize;
        /// <summary>
        /// Adds the full row count of each flushed table, not only the changed rows, and is cleared
        /// by `Reset`.
        /// </summary>
        private int updatedRowsCounter;
        public SelectAndUpdateStack(DbConnection conn, DbTransaction trans, string query, int pageSize, RDBMSType RDBMSType)
        {
            m_RDBMSType = RDBMSType;
            m_Conn = conn;
            m_Transaction = trans;
            m_Query = query;
            _pageSize = pageSize;
        }
        /// <summary>
        /// The first call fills the schema and opens the reader, and each call returns a fresh
        /// clone holding up to `_pageSize` rows. With 25 rows and a page size of 10, the calls
        /// return 10, 10 and 5 rows, and after that only empty tables.
        /// </summary>
        public DataTable GetNextDataTable()
        {
            if (_reader == null)
            {
                adp.FillSchema(_schemaTable, SchemaType.Source);
                _reader = adp.SelectCommand.ExecuteReader();
            }

            DataTable dtnew = _schemaTable.Clone();

            if (!_reader.IsClosed)
            {
                for (int i = 0; i < _pageSize; i++)
                {
                    bool hasMoreRecord = _reader.Read();
                    if (hasMoreRecord)
                    {
                        DataRow nr = dtnew.NewRow();
                        for (int j = 0; j < _reader.FieldCount; j++)
                            nr[j] = _reader.GetValue(j);

                        dtnew.Rows.Add(nr);
                    }
                    else
                    {
                        _reader.Close();
                        _reader.Dispose();
                        // Flushing waits until the reader is closed, so update commands never run
                        // while it is still open on the connection.
                        FlushChangesToDb();
                        break;
                    }
                }
                // Marks the loaded rows as unchanged, so only later edits count as changes for
                // `Update`.
                dtnew.AcceptChanges();
            }
            return dtnew;
        }
        
        /// <summary>
        /// Each queued table goes through `adp.Update`, and then the queue is cleared. Inserted
        /// rows are written and then removed, but the insert table keeps its schema so more rows
        /// can be added.
        /// </summary>
        private void FlushChangesToDb()
        {
            foreach (DataTable dt in _tablesToUpdate)
            {
                adp.Update(dt);
                updatedRowsCounter += dt.Rows.Count;
            }
            _tablesToUpdate.Clear();
            if (_insertDataTable != null)
            {
                if (_insertDataTable.Rows.Count > 0)
                {
                    adp.Update(_insertDataTable);
                } 
                _insertDataTable.Rows.Clear();
            }
        }
        
        /// <summary>
        /// Setting `_reader` to null makes the next `GetNextDataTable` run the query again from the
        /// start. With `abort` true nothing is flushed here.
        /// </summary>
        public void Reset(bool abort)
        {
            if (_reader != null && !_reader.IsClosed)
            {
                _reader.Close();
                _reader.Dispose();
            }
            _reader = null;
            if (!abort)
                FlushChangesToDb();
            updatedRowsCounter = 0;
        }
        /// <summary>
        /// Only tables with pending changes are queued, and the whole table is kept, not just its
        /// changed rows.
        /// </summary>
        public void AddDataTable(DataTable dt)
        {
            if (dt != null)
            {
                DataTable dtChanges = dt.GetChanges();
                if (dtChanges != null && dtChanges.Rows.Count > 0)
                    _tablesToUpdate.Add(dt);
            }
        }
        /// <summary>
        /// `Init` must have run, because `_insertDataTable` is created there. The row is not part
        /// of the table until `InsertRow` adds it.
        /// </summary>
        public DataRow GetEmptyRow()
        {
            return _insertDataTable.NewRow();
        }
        public void InsertRow(DataRow dr)
        {
            _insertDataTable.Rows.Add(dr);
        }

        public List<BoardUtilities.TypedPair<string, Type>> PrimaryKeys
        {
            get
            {
                return m_primaryKeys;
            }
        }

        /// <summary>
        /// Returns the final query text, which may include added key columns.
        /// </summary>
        public string Init()
        {
            DbCommandBuilder commandBuilder;
            if (m_Conn is System.Data.OleDb.OleDbConnection)
            {
                adp = new System.Data.OleDb.OleDbDataAdapter(m_Query, (System.Data.OleDb.OleDbConnection)m_Conn);
                adp.SelectCommand.Transaction = m_Transaction;
                commandBuilder = new System.Data.OleDb.OleDbCommandBuilder();
                commandBuilder.DataAdapter = adp;
            }
            else if (m_Conn is System.Data.SqlClient.SqlConnection)
            {
                adp = new System.Data.SqlClient.SqlDataAdapter(m_Query, (System.Data.SqlClient.SqlConnection)m_Conn);
                adp.SelectCommand.Transaction = m_Transaction;
                commandBuilder = new System.Data.SqlClient.SqlCommandBuilder();
                commandBuilder.DataAdapter = adp;
            }
            else if (m_Conn is BoardDbConnectionWrapper)
            {
                // Reading `Connection` on the wrapper opens the ODBC connection before the adapter
                // is built.
                adp = new System.Data.Odbc.OdbcDataAdapter(m_Query, (System.Data.Odbc.OdbcConnection)((BoardDbConnectionWrapper)m_Conn).Connection);
                adp.SelectCommand.Transaction = m_Transaction;
                commandBuilder = new System.Data.Odbc.OdbcCommandBuilder();
                commandBuilder.DataAdapter = adp;
            }
            else
            {
                adp = new System.Data.Odbc.OdbcDataAdapter(m_Query, (System.Data.Odbc.OdbcConnection)m_Conn);
                adp.SelectCommand.Transaction = m_Transaction;
                commandBuilder = new System.Data.Odbc.OdbcCommandBuilder();
                commandBuilder.DataAdapter = adp;
            }
           
            // For "SELECT a FROM dbo.t WHERE x=1" the table name is "dbo.t".
            string tableName = GetTableName(m_Query);
            // `AddWithKey` makes `FillSchema` load key information, so `PrimaryKey` can be checked
            // below.
            adp.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            _insertDataTable = new DataTable();
            adp.FillSchema(_insertDataTable, SchemaType.Source);

            m_primaryKeys = GetPrimaryKeys(adp, tableName);

            string owner = null;
            string table = tableName;
            // For "owner.table", only the first two parts are used.
            if (tableName.Contains("."))
            {
                string [] splitstring= tableName.Split(new char[]{'.'},StringSplitOptions.RemoveEmptyEntries);
                owner = splitstring[0];
                table = splitstring[1];
            }
            if (_insertDataTable.PrimaryKey.GetLength(0) == 0)
            {
                if (PrimaryKeys.Count == 0)
                {

                    // Neither the schema nor the key lookup found a key, so `BoardCommandBuilder`
                    // supplies the update command instead of the standard builder.
                    BoardCommandBuilder builder = new BoardCommandBuilder(adp.SelectCommand, _insertDataTable, m_Conn, commandBuilder);
                    adp.UpdateCommand = builder.UpdateCommand;

                }
                else
                {
                    // Key columns are inserted at the whitespace before FROM. With "SELECT a FROM
                    // t" and one key statement X, the builder holds ", X, ", the removal turns it
                    // into ", X ", and the query becomes "SELECT a, X  FROM t".
                    int fromIndex = regexFrom.Match(m_Query).Index;
                    StringBuilder sb = new StringBuilder(", ");
                    string pk;
                    foreach (TypedPair<string, Type> tp in PrimaryKeys)
                    {
                        pk = RDBMS.CreateStatement(owner,table , tp.First, m_RDBMSType);
                        sb.Append(pk + ", ");
                    }
                    sb.Remove(sb.Length - 2, 1);

                    m_Query = m_Query.Insert(fromIndex, sb.ToString());
                    // `Init` runs again on the extended query, rebuilding the adapter, the command
                    // builder and the schema from scratch.
                    return this.Init();
                }

            }
            else
            {
                // The schema carries a key, so the standard command builder can generate the
                // update command.
                adp.UpdateCommand = commandBuilder.GetUpdateCommand();
            }
           

            //// IBM AS400
            {
                // Only for ODBC connections, direct or wrapped, that are typed as `IBMAS400`.
                if ((m_Conn is System.Data.Odbc.OdbcConnection) || ((m_Conn is BoardDbConnectionWrapper) && (((BoardDbConnectionWrapper)m_Conn).Connection is System.Data.Odbc.OdbcConnection)))
                {
                    if (m_RDBMSType == RDBMSType.IBMAS400)
                    {
                        bool missing = false;
                        // `SchemaOnly` with `KeyInfo` reads column metadata without fetching any
                        // rows.
                        using (var r = adp.SelectCommand.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo))
                        {
                            var schema = r.GetSchemaTable();

                            foreach (DataRow row in schema.Rows)
                            {
                                // IBM AS400 returns {} or DbNull
                                if (row["BaseColumnName"] == DBNull.Value || row["BaseColumnName"] == (object)String.Empty)
                                {
                                    missing = true;
                                    break;
                                }
                            }

                            if (missing)
                            {
                                // The schema table's column is read-only by default, so it is
                                // unlocked before copying `ColumnName` into any blank
                                // `BaseColumnName`.
                                schema.Columns["BaseColumnName"].ReadOnly = false;
                                foreach (DataRow row in schema.Rows)
                                {
                                    row["BaseColumnName"] = row["ColumnName"];
                                }
                                // Call Private Method: builder.BuildInformation(schema);
                                typeof(DbCommandBuilder)
                                    .GetMethod("BuildInformation",
                                               System.Reflection.BindingFlags.NonPublic |
                                               System.Reflection.BindingFlags.Public |
                                               System.Reflection.BindingFlags.Instance |
                                               System.Reflection.BindingFlags.Static)
                                    .Invoke(commandBuilder, new object[] { schema });
                                // After the builder is fed the patched schema through reflection,
                                // it regenerates the update command from the repaired names.
                                adp.UpdateCommand = commandBuilder.GetUpdateCommand();
                            }
                        }
                    }
                }
            }

            // The adapter's select text is set to the final query, which may include key columns
            // added by a recursive run.
            adp.SelectCommand.CommandText = m_Query;
            return m_Query;
            
             
        }

        /// <summary>
        /// Takes the text after the first FROM match up to the next space.
        /// </summary>
        private static string GetTableName(string query)
        {
            Regex regexTableName = new Regex("[^ ]+", RegexOptions.IgnoreCase);
            Match mFrom = regexFrom.Match(query);
            Match mTable = regexTableName.Match(query.Substring(mFrom.Index + mFrom.Length));
            string TableName = mTable.Value;
            return TableName;
        }


        /// <summary>
        /// Temporarily swaps the select text for "SELECT *" plus everything from FROM onwards, so
        /// that all columns and their key are visible. The original text is restored before
        /// returning.
        /// </summary>
        private List<TypedPair<string, Type>> GetPrimaryKeys(DbDataAdapter adp, string tableName)
        {

            string onlyFieldsQuery = adp.SelectCommand.CommandText;
            
            List<TypedPair<string, Type>> PKs = new List<TypedPair<string, Type>>();

            int fromIndex = regexFrom.Match(m_Query).Index;
            adp.SelectCommand.CommandText = "SELECT * " + m_Query.Substring(fromIndex, m_Query.Length - fromIndex);
            var keySet = new DataSet();
            // The schema is loaded under the table name, and the key columns come from the first
            // table in the set.
            adp.FillSchema(keySet, SchemaType.Source, tableName);

            foreach (DataColumn dc in keySet.Tables[0].PrimaryKey)
            {
                PKs.Add(new TypedPair<string, Type>(dc.ColumnName, dc.DataType));
            }
            adp.SelectCommand.CommandText = onlyFieldsQuery;
            return PKs;

        }
    }
}
