/*
 * Integration tests for the connection factory, the first-N-rows helper, the transactional pager
 * and the FastTrack configuration. Factory builds an ODBC connection string from environment
 * variables with fallbacks. Run and CreateTable send raw SQL through commands taken from the
 * factory. Each database test opens its own connection, rebuilds a scratch table under a name no
 * other test uses, then asserts against it. The connection-string test and the two FastTrack tests
 * never call Factory or open a connection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using BoardDBConnection;
using BoardSharedStructures.FastTrack;
using BoardUtilities;
using Xunit;

namespace BoardSharedStructures.Tests
{
    // Runs against the MariaDB that tests/db/start.sh starts; BOARD_TEST_DB_* point elsewhere.
    public class DatabaseTests
    {
        /// <summary>
        /// Returns the fallback when the variable is unset and also when it is set to an empty
        /// string.
        /// </summary>
        private static string Env(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        private static BoardDBConnectionFactory Factory()
        {
            // Each Env value is pasted in as it is, with no quoting. Only the driver name sits
            // inside braces, because ODBC driver names contain spaces.
            string cs = "DRIVER={" + Env("BOARD_TEST_DB_DRIVER", "MariaDB ODBC 3.1 Driver") + "};SERVER=" + Env("BOARD_TEST_DB_SERVER", "127.0.0.1")
                + ";PORT=" + Env("BOARD_TEST_DB_PORT", "3306") + ";DATABASE=" + Env("BOARD_TEST_DB_NAME", "boardtest");
            // User and password go to the constructor apart from the connection string; the test
            // at 62 shows how the factory merges them in.
            return new BoardDBConnectionFactory(cs, Env("BOARD_TEST_DB_USER", "boardtest"), Env("BOARD_TEST_DB_PASSWORD", "boardtest"), 30);
        }

        /// <summary>
        /// With scalar set, this returns the first column of the first row from ExecuteScalar.
        /// Otherwise it returns the boxed count of affected rows from ExecuteNonQuery. The command
        /// is disposed here, but the connection stays open and belongs to the caller.
        /// </summary>
        private static object Run(BoardDBConnectionFactory f, DbConnection c, string sql, bool scalar = false)
        {
            using (DbCommand cmd = f.Command)
            {
                cmd.Connection = c;
                cmd.CommandText = sql;
                return scalar ? cmd.ExecuteScalar() : cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Dropping the table first lets a test rerun against a database left over from an earlier
        /// run. The rows argument is a literal VALUES list.
        /// </summary>
        private static void CreateTable(BoardDBConnectionFactory f, DbConnection c, string name, string columns, string rows)
        {
            Run(f, c, "DROP TABLE IF EXISTS " + name);
            Run(f, c, "CREATE TABLE " + name + " (" + columns + ")");
            Run(f, c, "INSERT INTO " + name + " VALUES " + rows);
        }

        [Fact]
        public void FactoryOpensOdbcConnectionAndRunsCommands()
        {
            BoardDBConnectionFactory f = Factory();
            Assert.Equal(ConnectionType.ODBC, f.ConnectionType);
            using (DbConnection c = f.Connection)
            {
                c.Open();
                // The factory hands out its own wrapper type, not the driver's connection class.
                Assert.IsType<BoardDbConnectionWrapper>(c);
                CreateTable(f, c, "j41", "id INT, name VARCHAR(20)", "(1, 'one'), (2, 'two')");
                // Only the row with id 2 matches, so ExecuteNonQuery reports 1.
                Assert.Equal(1, Run(f, c, "UPDATE j41 SET name = 'TWO' WHERE id = 2"));
                Assert.Equal("TWO", Run(f, c, "SELECT name FROM j41 WHERE id = 2", true));
            }
        }

        [Fact]
        public void ConnectionStringPicksProviderAndCredentials()
        {
            // An OLE DB style string with Provider=MSDASQL is turned into ODBC keys. Data Source
            // becomes DSN, and the constructor's credentials replace the inline User ID and
            // Password as UID and PWD.
            var dsn = new BoardDBConnectionFactory("Provider=MSDASQL.1;User ID=u;Password=p;Data Source=BoardDsn", "board", "pw", 30);
            // Parsing with DbConnectionStringBuilder makes the checks independent of key order and
            // case.
            var keys = new DbConnectionStringBuilder { ConnectionString = dsn.Provider };
            Assert.Equal(ConnectionType.ODBC, dsn.ConnectionType);
            Assert.Equal("BoardDsn|board|pw", keys["DSN"] + "|" + keys["UID"] + "|" + keys["PWD"]);
            Assert.False(keys.ContainsKey("USER ID"));

            // SQLNCLI11 selects MSSQL. The Provider pair is dropped and USER ID and PASSWORD are
            // appended.
            var sql = new BoardDBConnectionFactory("Provider=SQLNCLI11;Server=db;Database=x", "board", "pw", 30);
            Assert.Equal(ConnectionType.MSSQL, sql.ConnectionType);
            Assert.Equal("Server=db;Database=x;USER ID=board;PASSWORD=pw", sql.Provider);
            // Provider at the start, middle or end yields the same string, so its removal leaves
            // no stray separator.
            Assert.Equal(sql.Provider, new BoardDBConnectionFactory("Server=db;Provider=SQLNCLI11;Database=x", "board", "pw", 30).Provider);
            Assert.Equal(sql.Provider, new BoardDBConnectionFactory("Server=db;Database=x;Provider=SQLNCLI11", "board", "pw", 30).Provider);
        }

        [Fact]
        public void FirstNRowsPerDialect()
        {
            BoardDBConnectionFactory f = Factory();
            using (DbConnection c = f.Connection)
            {
                c.Open();
                CreateTable(f, c, "j42", "id INT", "(1), (2), (3), (4)");
                // The query is ordered, so a limit of 2 must give ids 1 and 2.
                DataTable limited = FactoryRDBMS.GetFirstNRows(f, c, "SELECT id FROM j42 ORDER BY id", (byte)RDBMSType.MYSQL, 2);
                Assert.Equal(new[] { 1, 2 }, limited.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));
                // MS Access dialect has no TOP to insert on this server: the rows are cut while reading
                Assert.Equal(3, FactoryRDBMS.GetFirstNRows(f, c, "SELECT id FROM j42", (byte)RDBMSType.MSACCESS, 3).Rows.Count);
                // int.MaxValue exceeds the table size and returns all 4 rows.
                Assert.Equal(4, FactoryRDBMS.GetFirstNRows(f, c, "SELECT id FROM j42", (byte)RDBMSType.MYSQL, int.MaxValue).Rows.Count);
            }
        }

        [Fact]
        public void PagerWritesEditsAndInsertsBack()
        {
            BoardDBConnectionFactory f = Factory();
            using (DbConnection c = f.Connection)
            {
                c.Open();
                CreateTable(f, c, "j43", "code VARCHAR(10), qty INT NULL", "('a', 1), ('b', NULL)");
                // The pager gets both the connection and this transaction, and its writes are
                // committed only at 112.
                DbTransaction t = c.BeginTransaction();
                var pager = new TransactionalDataSetPager(c, t, "SELECT code, qty FROM j43", (byte)RDBMSType.MYSQL, null, null);
                DataRow row;
                // MoveNext returns null after the last row. NULL qty counts as 0, so a goes 1 to
                // 11 and b goes NULL to 10.
                while ((row = pager.MoveNext()) != null)
                    row["qty"] = (row["qty"] == DBNull.Value ? 0 : Convert.ToInt32(row["qty"])) + 10;
                // GetEmptyRow supplies a row shaped like the pager's query columns, and InsertRow
                // hands it back as a new record.
                DataRow added = pager.GetEmptyRow();
                added["code"] = "c";
                added["qty"] = 5;
                pager.InsertRow(added);
                // The pager is closed before the transaction commits; the check below reads the
                // committed table on the same connection.
                pager.Close();
                t.Commit();
                using (DbCommand cmd = f.Command)
                {
                    cmd.Connection = c;
                    cmd.CommandText = "SELECT CONCAT(code, '=', qty) FROM j43 ORDER BY code";
                    var got = new System.Collections.Generic.List<string>();
                    using (DbDataReader r = cmd.ExecuteReader())
                        while (r.Read()) got.Add(r.GetString(0));
                    Assert.Equal(new[] { "a=11", "b=10", "c=5" }, got);
                }
            }
        }

        [Fact]
        public void FastTrackConfigurationValidatesSavesAndLoads()
        {
            // The DataTable's name serves as the table for columns that carry no table part.
            var data = new DataTable("orders");
            data.Columns.Add("lib.cust.code");
            data.Columns.Add("cust.name");
            data.Columns.Add("amount");
            // Dotted column names are split into lib, table and field. Three parts fill all three,
            // two parts leave lib empty, and one part takes the DataTable name, so amount becomes
            // |orders|amount.
            var fields = SqlQuery.ParseDataTable(data);
            Assert.Equal(new[] { "lib|cust|code", "|cust|name", "|orders|amount" }, fields.Select(x => x.SQLLib + "|" + x.SQLTable + "|" + x.SQLfield));
            // The Code and the Desc field share AsName customer. Validate accepts this pairing,
            // while the unmatched Desc at 161 is rejected.
            fields[0].FieldType = FieldType.Code;
            fields[0].AsName = "customer";
            fields[1].FieldType = FieldType.Desc;
            fields[1].AsName = "customer";
            fields[2].FieldType = FieldType.Measure;
            var config = new FastTrackConfiguration();
            config.Queries.Add(new SqlQuery { QueryTitle = "Orders", Fields = fields, SQLCommand = "SELECT * FROM orders" });
            config.Validate("Sales");
            Assert.Contains("customer", config.ToXML());

            // A unique temp folder ensures LoadFileList sees only the file saved here.
            string dir = Path.Combine(Path.GetTempPath(), "j45-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            config.SaveToXML(Path.Combine(dir, "Sales.ftk"));
            var loaded = (SqlQuery)FastTrackConfiguration.LoadFromXML(Path.Combine(dir, "Sales.ftk")).Queries.Single();
            Assert.Equal("Orders", loaded.QueryTitle);
            Assert.Equal("Code Desc Measure", string.Join(" ", loaded.Fields.Select(x => x.FieldType)));
            // LoadFileList returns the names of .ftk files without their extension.
            Assert.Equal(new[] { "Sales" }, FastTrackConfiguration.LoadFileList(dir));
            // Cleanup is skipped if an assertion above fails.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void FastTrackValidationRejectsBadSettings()
        {
            var config = new FastTrackConfiguration();
            // The same empty configuration throws the TimeRange exception for a name with a slash
            // but the Protocol exception for Sales, so the name check comes first.
            Assert.Throws<SqlFederatorTimeRangeValidationException>(() => config.Validate("a/b"));
            Assert.Throws<SqlFederatorProtocolValidationException>(() => config.Validate("Sales"));
            var query = new SqlQuery { QueryTitle = "Q" };
            query.Fields.Add(new SQLField { FieldName = "name", FieldType = FieldType.Desc, AsName = "nobody" });
            config.Queries.Add(query);
            // Adding a query does not help: a Desc field whose AsName matches no Code field still
            // fails.
            Assert.Throws<SqlFederatorProtocolValidationException>(() => config.Validate("Sales"));
        }
    }
}
