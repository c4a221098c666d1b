/*
 * Classifies a connection string as ODBC, SqlClient (`MSSQL`) or OleDb and picks the matching
 * ADO.NET `DbProviderFactory`. It normalises the string into `m_Provider`, and the public
 * constructor can then swap in a new user name and password. `Connection` and `Command` hand out
 * fresh objects built from that state: ODBC connections are wrapped in `BoardDbConnectionWrapper`,
 * and every command is wrapped in `BoardDbCommandWrapper` with the configured timeout.
 * `GetQueryCount` rewrites a SELECT into a COUNT(*) over a derived table with `CutAndInsertCount`
 * and runs it through `ExecCountQuery`. `FactoryRDBMS.GetFirstNRows` returns at most N rows,
 * either by adding a dialect-specific row limit to the SQL or by copying rows by hand in
 * `GetTable`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data;
using BoardUtilities;
using System.Text.RegularExpressions;
using System.Collections;

namespace BoardDBConnection
{


    /// <summary>
    /// Everything except `m_Provider` is fixed by the private constructor. The public constructor
    /// may rewrite `m_Provider` afterwards, and every later `Connection` uses that final value.
    /// </summary>
    public sealed class BoardDBConnectionFactory
    {

        private readonly DbProviderFactory m_Factory;
        /// <summary>
        /// Holds the full connection string given to each connection, not only a provider name.
        /// </summary>
        private readonly string m_Provider;
        private readonly int m_QueryTimeout;
        private readonly ConnectionType m_ConnectionType;
        /// <summary>
        /// The tests run in order on an uppercased copy, so they ignore case and the first match
        /// wins. `MSDASQL` is tested first, then any `ODBC` or `DSN`, then `SQLNCLI`, and
        /// everything else goes to OleDb.
        /// </summary>
        private BoardDBConnectionFactory(string connectionString, int queryTimeout)
        {
            m_QueryTimeout = queryTimeout;
            // Positions found in this uppercased copy are used to cut the original string, so the
            // extracted values keep their original casing.
            string cs = connectionString.ToUpper();

            if (cs.Contains("MSDASQL"))
            {
                // Adding 7 skips past "SOURCE=". For "Provider=MSDASQL;Data Source=mydsn;User
                // ID=u", the value read up to the next ';' is "mydsn".
                int index = cs.IndexOf("SOURCE=") + 7;
                string subcs = connectionString.Substring(index, connectionString.Length - index);
                string dsn = subcs.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)[0];
                string user=null;
                // "ID=" matches the end of a key such as "User ID=". The value runs up to the next
                // ';' or the end of the string.
                if (cs.Contains("ID="))
                {
                    index = cs.IndexOf("ID=") + 3;
                    subcs = connectionString.Substring(index, connectionString.Length - index);
                    user = subcs.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)[0];
                }
                
                string pass=null;
                if (cs.Contains("PASSWORD="))
                {
                    index = cs.IndexOf("PASSWORD=") + 9;
                    subcs = connectionString.Substring(index, connectionString.Length - index);
                    pass = subcs.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)[0];
                }
                
                // Rebuilds a minimal ODBC string from only the DSN, user and password. For
                // example, dsn "mydsn", user "u" and password "p" give "DSN=mydsn;UID=u;PWD=p;".
                // The trailing ';' is added only when a password was found.
                m_Provider = "DSN=" + dsn;
                if (user != null) m_Provider += ";UID=" + user;
                if (pass != null) m_Provider += ";PWD=" + pass + ";";
                
                // The ODBC provider is looked up by its invariant name, so it must be registered
                // with `DbProviderFactories`.
                m_Factory = DbProviderFactories.GetFactory("System.Data.Odbc");
                m_ConnectionType = ConnectionType.ODBC;
                
                
            }
            else if (cs.Contains("ODBC") || cs.Contains("DSN")) // example of case : PROVIDER=MSDASQL;DRIVER={SQL Server};DSN=fdshjg;SERVER=fdsgfd;DATABASE=fgfds;UID=fdsg;PWD=fdgs;
            {
                m_Factory = DbProviderFactories.GetFactory("System.Data.Odbc");
                m_Provider = connectionString;
                m_ConnectionType = ConnectionType.ODBC;                
            }
            else if (cs.Contains("SQLNCLI"))
            {
                m_Factory = DbProviderFactories.GetFactory("System.Data.SqlClient");
                m_ConnectionType = ConnectionType.MSSQL;
                // SqlClient does not accept a Provider keyword, so the "PROVIDER=SQLNCLI..." pair
                // is cut out together with its ';'.
                int indextronc = cs.IndexOf("PROVIDER=SQLNCLI");
                int endIndextronc = indextronc > -1 ? cs.IndexOf(";", indextronc) : -1;

                if (indextronc > -1)
                {
                    // For "Provider=SQLNCLI11;Server=s;Database=d", indextronc is 0 and the ';' is
                    // at 18, so 19 characters are removed, leaving "Server=s;Database=d". If there
                    // is no ';' after it, everything from the keyword to the end is removed.
                    m_Provider = connectionString.Remove(indextronc, ((endIndextronc > -1 ? endIndextronc : cs.Length - 1) - indextronc + 1));
                }
            }
            else
            {
                // Any string that matches none of the earlier tests is passed to OleDb unchanged.
                m_Factory = DbProviderFactories.GetFactory("System.Data.OleDb");
                m_ConnectionType = ConnectionType.OleDB;
                m_Provider = connectionString;
            }

        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="username">the user name to be substituted the one already present in the connection string</param>
        /// <param name="password">the password to be substituted the one already present in the connection string</param>
        /// <param name="queryTimeout"></param>
        public BoardDBConnectionFactory(string connectionString, string username, string password, int queryTimeout) : this(connectionString, queryTimeout)
        {
            // When no user name is given, the string from the private constructor is kept exactly
            // as it is.
            if (!string.IsNullOrEmpty(username))
            {
                // Drops one trailing ';' so that the ";KEY=value" pairs added below do not produce
                // ";;".
                if (m_Provider[m_Provider.Length - 1] == ';') m_Provider = m_Provider.Substring(0, m_Provider.Length - 1);
                string ms = m_Provider.ToUpper();
                string userkeyval;
                string passwkeyval;
                // SqlClient strings use "USER ID"/"PASSWORD"; ODBC and OleDb strings use
                // "UID"/"PWD".
                if (this.m_ConnectionType == ConnectionType.MSSQL)
                {
                    userkeyval = "USER ID";
                    passwkeyval = "PASSWORD";
                }
                else
                {
                    userkeyval = "UID";
                    passwkeyval = "PWD";
                }
                // There are three cases: both keys present (both are removed and then re-added),
                // only the user key present, or neither present. If only the password key exists,
                // no branch matches and the string is left unchanged.
                if (ms.Contains(userkeyval) && ms.Contains(passwkeyval))
                {
                    int index = ms.IndexOf(userkeyval);
                    int endIndex = ms.IndexOf(";", ms.IndexOf(userkeyval));
                    // Removes the pair from the key up to and including the next ';', or to the
                    // end of the string. With "DSN=a;UID=old;PWD=x;SERVER=s", user "new" and
                    // password "p", the result is "DSN=a;SERVER=s;UID=new;PWD=p".
                    if (endIndex > -1) m_Provider = m_Provider.Remove(index, endIndex - index + 1); else m_Provider = m_Provider.Remove(index, m_Provider.Length - index);
                    // The removal shifted every position, so the uppercased copy is rebuilt before
                    // searching for the password key.
                    ms = m_Provider.ToUpper();
                    index = ms.IndexOf(passwkeyval);
                    endIndex = ms.IndexOf(";", ms.IndexOf(passwkeyval));
                    if (endIndex > -1) m_Provider = m_Provider.Remove(index, endIndex - index + 1); else m_Provider = m_Provider.Remove(index, m_Provider.Length - index);
                    // The password pair is appended only when it is non-empty. An empty password
                    // therefore leaves the rewritten string with no password at all.
                    m_Provider += ";" + userkeyval + "=" + username;
                    if (!string.IsNullOrEmpty(password))
                        m_Provider += ";" + passwkeyval + "=" + password;
                }
                else if (ms.Contains(userkeyval) && !ms.Contains(passwkeyval))
                {
                    int index = ms.IndexOf(userkeyval);
                    int endIndex = ms.IndexOf(";", ms.IndexOf(userkeyval));
                    if (endIndex > -1) m_Provider = m_Provider.Remove(index, endIndex - index + 1); else m_Provider = m_Provider.Remove(index, m_Provider.Length - index);
                    m_Provider += ";" + userkeyval + "=" + username;
                    if (!string.IsNullOrEmpty(password))
                        m_Provider += ";" + passwkeyval + "=" + password;
                }
                else if (!ms.Contains(userkeyval) && !ms.Contains(passwkeyval))
                {
                    m_Provider += ";" + userkeyval + "=" + username;
                    if (!string.IsNullOrEmpty(password))
                        m_Provider += ";" + passwkeyval + "=" + password;
                }
            }
        }
        /// <summary>
        /// Returns the final connection string built by the constructors.
        /// </summary>
        public string Provider { get { return m_Provider; } }

        public ConnectionType ConnectionType { get { return m_ConnectionType; } }

        /// <summary>
        /// Each read creates a new, unopened connection, and the caller owns it. ODBC connections
        /// are wrapped so that `Open` performs the wrapper's extra step and commands can unwrap
        /// them.
        /// </summary>
        public DbConnection Connection
        {
            get
            {
                DbConnection con = m_Factory.CreateConnection();
                con.ConnectionString = m_Provider;
                if (ConnectionType == ConnectionType.ODBC)
                    return new BoardDbConnectionWrapper(con, m_Factory);
                else
                    return con;
            }
        }

        /// <summary>
        /// Each read creates a new command wrapped for error logging, with `CommandTimeout` set to
        /// the query timeout given at construction.
        /// </summary>
        public DbCommand Command
        {
            get
            {
                return new BoardDbCommandWrapper(m_Factory.CreateCommand()) { CommandTimeout = m_QueryTimeout };
            }
        }

        /// <summary>
        /// Each read creates a new adapter from the provider factory.
        /// </summary>
        public DbDataAdapter DataAdapter
        {
            get
            {
                return m_Factory.CreateDataAdapter();
            }
        }

        /// <summary>
        /// Each read creates a new command builder from the provider factory.
        /// </summary>
        public DbCommandBuilder CommandBuilder
        {
            get
            {
                return m_Factory.CreateCommandBuilder();
            }
        }
        
        /// <summary>
        /// The COUNT query reuses the caller's connection, which must already be open. Any
        /// exception, whether from rewriting, executing or parsing, is swallowed here.
        /// </summary>
        public long GetQueryCount(DbConnection connection, string query, RDBMSType rdbmsType)
        {
            //if it has ORDER BY statement remove it, because SqlServer does not allow  ORDER BY statement in a query used in a sub query
            //http://www.codeproject.com/Articles/40464/Caveats-of-Select-From-InnerQuery
            try
            {
                //returns the count of the records representing the (sub) query
                //using the same connection used for the original query
                return (ExecCountQuery(connection, CutAndInsertCount(query), rdbmsType));
            }
            catch
            {
                // On any failure the caller gets 1, which cannot be told apart from a real count
                // of 1.
                return 1L;
            }
        }
       
        /// <summary>
        /// returs thecount of records of an "internal" query' the  mainquery is shown in the grid
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        private long ExecCountQuery(DbConnection connection, string query, RDBMSType rdbmsType)
        {
            // Only the command is disposed; the connection stays with the caller.
            using (DbCommand cmd = this.Command)
            {
                cmd.Connection = connection;
                cmd.CommandTimeout = 0; //we do not need a timeout here because this query is very fast
                string commandText = query;
                // For `MSACCESS`, each run of whitespace becomes one space and then every space is
                // doubled. For example, "SELECT  a\nFROM t" becomes "SELECT  a  FROM  t".
                if (rdbmsType == RDBMSType.MSACCESS)
                {
                    // Replace multiple spaces in a string with just one space
                    commandText = System.Text.RegularExpressions.Regex.Replace(commandText, @"\s+", " ");
                    commandText = commandText.Replace(" ", "  ");
                }
                
                cmd.CommandText = commandText;
                // Going through `ToString` and `long.Parse` accepts whatever numeric type the
                // provider returns. A null result throws, and `GetQueryCount` turns that into 1.
                return long.Parse(cmd.ExecuteScalar().ToString());
            }
        }

        /// <summary>
        /// Gets the record count for a given SQL SELECT statement
        /// Turns the SELECT statement into "SELECT COUNT(*) FROM"
        /// </summary>
        /// <param name="originalQuery"></param>
        public static string CutAndInsertCount(string originalQuery)
        {
            // eventually remove the ';' in the query
            string query = originalQuery.Trim();
            // Removes one trailing ';' after trimming. An empty or all-whitespace query throws
            // here because index -1 is read.
            if (query[query.Length - 1].Equals(';')) query = query.Substring(0, query.Length-1);

            //Removing the 'null' column


            query = BoardUtilities.Utils.ReplaceString(query, ", null,", ",", StringComparison.CurrentCultureIgnoreCase);

            // The uppercased copy is used only to find ORDER BY and DISTINCT; all cutting is done
            // on the original text.
            string queryUPPER = query.ToUpper();
            
            //remove ORDER BY if any
            int orderBypos = queryUPPER.IndexOf("ORDER BY");
            // Everything from the first ORDER BY to the end is cut. A match at position 0 is
            // ignored because of the "> 0" test.
            if (orderBypos > 0)
                query = query.Substring(0, orderBypos);   

            string ReplacementString = "SELECT * FROM ";
            // "DISTINCT" anywhere in the text, including inside a subquery, switches the inner
            // query to SELECT DISTINCT *.
            if (queryUPPER.Contains("DISTINCT"))
            {
                ReplacementString = "SELECT DISTINCT * FROM ";
            }
            // Matches the first "SELECT" followed by whitespace, then lazily any text up to "FROM"
            // and whitespace. The balancing group p counts parentheses, so a FROM inside a
            // parenthesised subquery in the select list is skipped, and `(?(p)(?!))` rejects a
            // match whose parentheses are unbalanced.
            string PatternQuery = @"SELECT\s(?>[^()]|(?<p>\()|(?<-p>\)))*?(?(p)(?!))FROM\s";
            Regex regTemp = new System.Text.RegularExpressions.Regex(PatternQuery, RegexOptions.Multiline | RegexOptions.IgnoreCase);
            // Only the first SELECT list is replaced, and the result is wrapped as derived table
            // t. For "SELECT a, (SELECT MAX(b) FROM u) m FROM t ORDER BY a;", the output is
            // "SELECT Count(*) AS demo123987645 FROM (SELECT * FROM t ) t".
            return "SELECT Count(*) AS demo123987645 FROM (" + regTemp.Replace(query, ReplacementString, 1) + ") t";

        }



    }

    /// <summary>
    /// Static helpers that fetch a limited number of rows using each dialect's row-limit syntax.
    /// </summary>
    public class FactoryRDBMS
    {
        /// <summary>
        /// `ORACLE` wraps the query in a ROWNUM filter, `IBMAS400` appends FETCH FIRST, and `MYSQL`
        /// appends LIMIT. `INFORMIX` inserts FIRST n, and every other type inserts TOP n, right
        /// after "SELECT " or after "SELECT DISTINCT ".
        /// </summary>
        private static string InsertTopStatement(string query, RDBMSType RDBMSType, string value)
        {
            string newQuery;
            switch (RDBMSType)
            {
                case RDBMSType.ORACLE:
                    newQuery = "SELECT * FROM ( " + query + " ) WHERE ROWNUM <= " + value;
                    break;
                case RDBMSType.IBMAS400:
                    newQuery = query + " FETCH FIRST " + value + " ROW ONLY";
                    break;
                case RDBMSType.MYSQL:
                    newQuery = query + " LIMIT " + value;
                    break;
                case RDBMSType.INFORMIX:
                    string qUPPER = query.ToUpper();
                    int startIndex = qUPPER.IndexOf("SELECT ");
                    int distinctIndex = qUPPER.IndexOf("DISTINCT ");
                    // DISTINCT counts only when it directly follows "SELECT ". For example,
                    // "select distinct a from t" with value 10 becomes "select distinct FIRST 10 a
                    // from t".
                    if (distinctIndex > 0 && distinctIndex == startIndex + 7)
                        newQuery = query.Insert(distinctIndex + 9, "FIRST " + value + " ");
                    else
                        newQuery = query.Insert(startIndex + 7, "FIRST " + value + " ");
                    break;
                default:
                    string queryUPPER = query.ToUpper();
                    int startIndexM = queryUPPER.IndexOf("SELECT ");
                    int distinctIndexM = queryUPPER.IndexOf("DISTINCT ");
                    // For the default branch, "select distinct a from t" with value 10 becomes
                    // "select distinct TOP 10 a from t".
                    if (distinctIndexM > 0 && distinctIndexM == startIndexM + 7)
                        newQuery = query.Insert(distinctIndexM + 9, "TOP " + value + " ");
                    else
                        newQuery = query.Insert(startIndexM + 7, "TOP " + value + " ");
                    break;
            }
            return newQuery;
        }

        /// <summary>
        /// Returns true when the query already has the limit form that `InsertTopStatement` would
        /// add, or is an EXEC/CALL, so that no second limit is inserted. The tests look for the
        /// exact spacing that `InsertTopStatement` produces.
        /// </summary>
        private static bool ContainsTopOrStoredProcedureStatement(string query, RDBMSType RDBMSType)
        {
            string qUPPER = query.ToUpper();
            // A query starting with EXEC or CALL returns true for every dialect.
            if (qUPPER.StartsWith("EXEC") || qUPPER.StartsWith("CALL"))
                return true;

            switch (RDBMSType)
            {
                case RDBMSType.ORACLE:
                    return qUPPER.Contains(" ) WHERE ROWNUM <= ");
                case RDBMSType.IBMAS400:
                    return qUPPER.EndsWith(" ROW ONLY") || qUPPER.EndsWith(" ROW ONLY;");
                case RDBMSType.INFORMIX:
                    int distinctIndexI = qUPPER.IndexOf("DISTINCT ");
                    if (distinctIndexI > 0)
                        return qUPPER.StartsWith("SELECT DISTINCT FIRST");
                    else
                        return qUPPER.StartsWith("SELECT FIRST");
                default:
                    int distinctIndexM = qUPPER.IndexOf("DISTINCT ");
                    if (distinctIndexM > 0)
                        return qUPPER.StartsWith("SELECT DISTINCT TOP");
                    else
                        return qUPPER.StartsWith("SELECT TOP");
            }
        }


        /// <summary>
        /// A `value` of `int.MaxValue` means no limit, and the query runs unchanged. Otherwise the
        /// query either gets a dialect limit and is filled by an adapter, or is read through a
        /// reader capped at `value` rows. The reader path needs `c` to be open already.
        /// </summary>
        public static DataTable GetFirstNRows(BoardDBConnectionFactory f, DbConnection c, string query, byte dbType, int value)
        {
            RDBMSType RDBMSType;
            if (value != int.MaxValue)
            {
                // The byte is parsed through its decimal text, so 3 gives the enum member whose
                // value is 3. A number with no named member still parses and falls to the TOP
                // branch.
                RDBMSType = (RDBMSType)Enum.Parse(typeof(RDBMSType), dbType.ToString());
                // `MSACCESS`, queries that already have a limit, and stored procedure calls are
                // never rewritten. For these the row cap comes from `GetTable`.
                if (RDBMSType == RDBMSType.MSACCESS || ContainsTopOrStoredProcedureStatement(query, RDBMSType))
                {
                    DbCommand cmd = f.Command;
                    cmd.CommandText = query;
                    cmd.Connection = c;
                    cmd.CommandType = CommandType.Text;
                    using (var r = cmd.ExecuteReader())
                    {
                        return GetTable(r, value);
                    }
                }
                else
                {

                    DataTable ou = new System.Data.DataTable();
                    string q = InsertTopStatement(query, RDBMSType, value.ToString());
                    DbDataAdapter a = f.DataAdapter;
                    DbCommand cmd = f.Command;
                    // Setting `Connection` on the wrapper unwraps an ODBC
                    // `BoardDbConnectionWrapper`, and doing so opens it.
                    cmd.CommandText = q;
                    cmd.Connection = c;
                    cmd.CommandType = CommandType.Text;
                    // The adapter gets the provider's own command rather than the wrapper, so
                    // `Fill` runs it directly and the wrapper's error logging does not apply.
                    if (cmd is BoardDbCommandWrapper)
                        a.SelectCommand = ((BoardDbCommandWrapper)cmd).GetCommand();
                    else
                        a.SelectCommand = cmd;
                    // `Fill` opens a closed connection itself and closes it again afterwards.
                    a.Fill(ou);
                    return ou;
                }
            }
            else
            {
                // The unlimited path never parses `dbType` and applies no row limit.
                DataTable ou = new System.Data.DataTable();
                DbDataAdapter a = f.DataAdapter;
                DbCommand cmd = f.Command;
                cmd.CommandText = query;
                cmd.Connection = c;
                cmd.CommandType = CommandType.Text;
                if (cmd is BoardDbCommandWrapper)
                    a.SelectCommand = ((BoardDbCommandWrapper)cmd).GetCommand();
                else
                    a.SelectCommand = cmd;
                a.Fill(ou);
                return ou;
            }
        }

        /// <summary>
        /// Builds the table from the reader's schema. Blank names become "Column i", and a repeated
        /// name keeps only its first column. The ordinals list maps each kept column back to its
        /// reader position: for columns "id", "id", "" the result is "id" from ordinal 0 and
        /// "Column 2" from ordinal 2.
        /// </summary>
        private static DataTable GetTable(IDataReader _reader, int value)
        {
            DataTable dtSchema = _reader.GetSchemaTable();
            DataTable dt = new DataTable();
            DataColumn dc;
            ArrayList am = new ArrayList();
            ArrayList ordinals = new ArrayList();

            for (int i = 0; i < dtSchema.Rows.Count; i++)
            {
                string name = dtSchema.Rows[i]["ColumnName"].ToString();
                if (string.IsNullOrEmpty(name))
                    name = "Column " + i;
                dc = new DataColumn();
                if (!dt.Columns.Contains(name))
                {
                    dc.ColumnName = name;
                    dc.DataType = (System.Type)dtSchema.Rows[i]["DataType"];
                    dc.Unique = Convert.ToBoolean(dtSchema.Rows[i]["IsUnique"]);
                    // Nulls are always allowed, whatever the schema reports, so that null values
                    // can be copied in.
                    dc.AllowDBNull = true;
                    dc.ReadOnly = Convert.ToBoolean(dtSchema.Rows[i]["IsReadOnly"]);
                    am.Add(dc.ColumnName);
                    ordinals.Add(i);
                    dt.Columns.Add(dc);
                }
            }

            int counter = 0;
            while (_reader.Read())
            {
                // The count is checked before copying, so at most `value` rows are added. With
                // value 0 the table is empty, and unread rows are left for the caller's disposal
                // of the reader.
                if (counter == value)
                {
                    break;
                }

                DataRow dr = dt.NewRow();
                for (int i = 0; i < am.Count; i++)
                {
                    dr[(string)am[i]] = _reader.GetValue((int)ordinals[i]);
                }

                dt.Rows.Add(dr);
                counter++;
            }

            return dt;
        }


    }
}
