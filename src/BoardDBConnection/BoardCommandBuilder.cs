/*
 * Builds an UPDATE command from a select command and its table, so that rows can be written back
 * when the table has no primary key. SET gives each writable column its current value, and WHERE
 * matches every column on its original value. Each parameter is added at the moment its
 * placeholder is written, so the parameter order always follows the text; positional "?"
 * placeholders depend on this. Read the result from UpdateCommand after construction.
 */
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;

namespace BoardDBConnection
{
    /// <summary>
    /// Builds the UPDATE command for a select on a table without primary key: the row to update
    /// is found by the original values of all its columns (a null original value matches IS NULL)
    /// </summary>
    public sealed class BoardCommandBuilder
    {
        private readonly DbCommand m_UpdateCommand;

        public BoardCommandBuilder(DbCommand selectCommand, DataTable table, DbConnection connection, DbCommandBuilder commandBuilder)
        {
            // Takes the first token after FROM, for example "dbo.T" from "SELECT * FROM dbo.T
            // WHERE x"; with no FROM, the name is empty.
            string tableName = Regex.Match(selectCommand.CommandText, "\\s+FROM\\s+([^ ]+)", RegexOptions.IgnoreCase).Groups[1].Value;
            // Only SqlCommand gets named "@pN" placeholders; other providers get "?".
            bool namedParameters = selectCommand is System.Data.SqlClient.SqlCommand;

            m_UpdateCommand = connection.CreateCommand();
            m_UpdateCommand.Connection = selectCommand.Connection;
            m_UpdateCommand.Transaction = selectCommand.Transaction;
            m_UpdateCommand.CommandTimeout = selectCommand.CommandTimeout;
            m_UpdateCommand.UpdatedRowSource = UpdateRowSource.None;

            StringBuilder set = new StringBuilder();
            foreach (DataColumn column in table.Columns)
            {
                // Read-only and auto-increment columns are left out of SET, but they still appear
                // in WHERE.
                if (column.ReadOnly || column.AutoIncrement) continue;
                if (set.Length > 0) set.Append(", ");
                set.Append(commandBuilder.QuoteIdentifier(column.ColumnName) + " = " + AddParameter(column, DataRowVersion.Current, false, namedParameters));
            }

            StringBuilder where = new StringBuilder();
            foreach (DataColumn column in table.Columns)
            {
                string name = commandBuilder.QuoteIdentifier(column.ColumnName);
                // With columns A and B, SET uses @p1 and @p2; A's condition uses @p3 (null flag)
                // and @p4, and B's uses @p5 and @p6.
                if (where.Length > 0) where.Append(" AND ");
                where.Append("((" + AddParameter(column, DataRowVersion.Original, true, namedParameters) + " = 1 AND " + name + " IS NULL) OR (" + name + " = " + AddParameter(column, DataRowVersion.Original, false, namedParameters) + "))");
            }

            m_UpdateCommand.CommandText = "UPDATE " + tableName + " SET " + set + " WHERE " + where;
        }

        private string AddParameter(DataColumn column, DataRowVersion version, bool nullMapping, bool namedParameters)
        {
            DbParameter p = m_UpdateCommand.CreateParameter();
            p.ParameterName = "@p" + (m_UpdateCommand.Parameters.Count + 1);
            p.SourceColumn = column.ColumnName;
            p.SourceVersion = version;
            p.SourceColumnNullMapping = nullMapping;
            // A null-mapping parameter holds 1 when the original value is null, which matches the
            // "= 1 AND IS NULL" branch.
            if (nullMapping) p.DbType = DbType.Int32;
            m_UpdateCommand.Parameters.Add(p);
            return namedParameters ? p.ParameterName : "?";
        }

        public DbCommand UpdateCommand
        {
            get { return m_UpdateCommand; }
        }
    }
}
