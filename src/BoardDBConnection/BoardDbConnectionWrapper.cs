/*
 * Wraps an ODBC `DbConnection` and forwards most members to it. `Open` adds a step: when the inner
 * connection is closed, it builds a command with a fixed text, opens the connection, and runs the
 * command only when the driver name starts with "b_". Any `OdbcException` during this is
 * swallowed, so `Open` can return with the connection still closed. `Connection` opens the inner
 * connection and returns it; the command wrapper and `SelectAndUpdateStack` use it to unwrap.
 * Disposing closes and releases the inner connection only while it is open.
 */
using System;
using System.Data.Common;

namespace BoardDBConnection
{
    public class BoardDbConnectionWrapper : DbConnection
    {
        private DbConnection _conn;
        /// <summary>
        /// Used only to create the extra command inside `Open`.
        /// </summary>
        private readonly DbProviderFactory m_Factory;

        public BoardDbConnectionWrapper(DbConnection conn, DbProviderFactory Factory)
        {
            _conn = conn;
            m_Factory = Factory;
        }

        public override System.Data.DataTable GetSchema()
        {
            return _conn.GetSchema();
        }

        public override System.Data.DataTable GetSchema(string collectionName)
        {
            return _conn.GetSchema(collectionName);
        }

        public override int ConnectionTimeout { get { return _conn.ConnectionTimeout; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A connection that is not open is neither closed nor disposed here.
                if (_conn != null && _conn.State == System.Data.ConnectionState.Open)
                {
                    _conn.Close();
                    _conn.Dispose();
                    _conn = null;
                }
            }

            base.Dispose(disposing);
        }

        public override System.Data.DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            return _conn.GetSchema(collectionName, restrictionValues);
        }

        /// <summary>
        /// Forwards directly to the inner connection, so the extra command run by `Open` is
        /// skipped.
        /// </summary>
        public override System.Threading.Tasks.Task OpenAsync(System.Threading.CancellationToken cancellationToken)
        {
            return _conn.OpenAsync(cancellationToken);
        }

        public override string ConnectionString { get { return _conn.ConnectionString; } set { _conn.ConnectionString = value; } }

        public override string Database { get { return _conn.Database; } }

        public override string DataSource { get { return _conn.DataSource; } }

        public override string ServerVersion { get { return _conn.ServerVersion; } }

        public override System.Data.ConnectionState State { get { return _conn.State; } }

        public override void ChangeDatabase(string databaseName)
        {
            _conn.ChangeDatabase(databaseName);
        }

        public override void Close()
        {
            _conn.Close();
        }

        public override void Open()
        {
            // Does nothing unless the connection is closed, so calling it again on an open
            // connection is harmless.
            if (_conn.State == System.Data.ConnectionState.Closed)
            {
                try
                {
                    DbCommand cmd = m_Factory.CreateCommand();
                    cmd.Connection = _conn;
                    cmd.CommandText = "{DDB_.LIC,<license-key>}";
                    _conn.Open();
                    // The cast assumes the inner connection is ODBC, which the factory guarantees
                    // by wrapping only ODBC connections. `Driver` is read after opening.
                    if (((System.Data.Odbc.OdbcConnection)_conn).Driver.StartsWith("b_"))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (System.Data.Odbc.OdbcException)
                {
                }
            }
        }

        /// <summary>
        /// Each read calls `Open` first, which does nothing when the connection is already open.
        /// </summary>
        public DbConnection Connection { get { Open(); return _conn; } }

        protected override DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel)
        {
            try
            {
                return _conn.BeginTransaction(isolationLevel);
            }
            catch (Exception e)
            {
                BoardUtilities.BoardAsyncLogger.Log(ServerFolders.LogPath + "SQLError.log", e.Message, false);
                // A bare `throw` keeps the original stack trace after the message has been logged.
                throw;
            }

        }

        /// <summary>
        /// Commands created here come from the inner connection and are not wrapped.
        /// </summary>
        protected override DbCommand CreateDbCommand()
        {
            return _conn.CreateCommand();
        }

    }
}
