/*
 * Wraps a provider `DbCommand` and forwards every property and operation to it. When a connection
 * is assigned, a `BoardDbConnectionWrapper` is unwrapped so the inner command gets the real ODBC
 * connection. Execute, Prepare and parameter-creation failures go through `LogException`. It
 * writes the message, the command text and the connection string with its password masked to
 * SQLError.log, then rethrows, so callers see the original exception.
 */
using System;
using System.Data.Common;
using System.Data;

namespace BoardDBConnection
{
    public class BoardDbCommandWrapper : DbCommand
    {

        /// <summary>
        /// All command state lives in `_cmd`; the wrapper itself holds nothing else.
        /// </summary>
        private DbCommand _cmd;

        public BoardDbCommandWrapper(DbCommand cmd)
        {
            _cmd = cmd;
        }

        /// <summary>
        /// Gives adapters the provider's own command, which is needed when a wrapper would not be
        /// accepted.
        /// </summary>
        public DbCommand GetCommand()
        {
            return _cmd;
        }

        public override string CommandText { get { return _cmd.CommandText; } set { _cmd.CommandText = value; } }

        public override int CommandTimeout { get { return _cmd.CommandTimeout; } set { _cmd.CommandTimeout = value; } }

        public override CommandType CommandType { get { return _cmd.CommandType; } set { _cmd.CommandType = value; } }

        public override bool DesignTimeVisible { get { return _cmd.DesignTimeVisible; } set { _cmd.DesignTimeVisible = value; } }

        public override UpdateRowSource UpdatedRowSource { get { return _cmd.UpdatedRowSource; } set { _cmd.UpdatedRowSource = value; } }

        /// <summary>
        /// The getter returns the inner command's connection, which is the unwrapped one, not the
        /// wrapper that was assigned.
        /// </summary>
        protected override DbConnection DbConnection
        {
            get
            {
                return _cmd.Connection;
            }
            set
            {
                // Reading `Connection` on the connection wrapper opens it, so assigning a wrapped
                // ODBC connection here also opens that connection.
                if (value is BoardDbConnectionWrapper)
                {
                    _cmd.Connection = ((BoardDbConnectionWrapper)value).Connection;
                }
                else
                {
                    _cmd.Connection = value;
                }
            }
        }

        /// <summary>
        /// Parameters are the inner command's collection, so any parameter added through the
        /// wrapper goes straight to `_cmd`.
        /// </summary>
        protected override DbParameterCollection DbParameterCollection
        {
            get
            {
                return _cmd.Parameters;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get
            {
                return _cmd.Transaction;
            }
            set
            {
                _cmd.Transaction = value;
            }
        }

        public override void Cancel()
        {
            _cmd.Cancel();
        }


        /// <summary>
        /// Replaces the values of both "PWD=" and "password=" pairs with asterisks, up to the next
        /// ';' or the end of the string, before the connection string is logged.
        /// </summary>
        private string CleanPasswordFromConnectionString()
        {
            System.Text.RegularExpressions.Regex pwdReg = new System.Text.RegularExpressions.Regex(@"PWD=([^;]*)(?:$|;)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            System.Text.RegularExpressions.Regex passwordReg = new System.Text.RegularExpressions.Regex("password=([^;]*)(?:$|;)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            string str = passwordReg.Replace(pwdReg.Replace(DbConnection.ConnectionString, "password=*******;"), "PWD=******");
            return str;
        } 
        
        /// <summary>
        /// Writes each non-empty part followed by a separator line, then rethrows `ex`. Because of
        /// that, the return statements after each catch block are only reached if this method does
        /// not throw.
        /// </summary>
        private void LogException(Exception ex)
        {
            
            if (!string.IsNullOrEmpty(ex.Message))
            {
                BoardUtilities.BoardAsyncLogger.Log(ServerFolders.LogPath + "SQLError.log", ex.Message, false);
            }
            if (!string.IsNullOrEmpty(this.CommandText))
            {
                BoardUtilities.BoardAsyncLogger.Log(ServerFolders.LogPath + "SQLError.log", this.CommandText, false);
            }
            if (this.DbConnection != null)
            {
                BoardUtilities.BoardAsyncLogger.Log(ServerFolders.LogPath + "SQLError.log", this.CleanPasswordFromConnectionString(), false);
            }
            BoardUtilities.BoardAsyncLogger.Log(ServerFolders.LogPath + "SQLError.log", "=======================================================================================", false);
            throw ex;
        }

        
        /// <summary>
        /// A failure is logged and then rethrown by `LogException`.
        /// </summary>
        public override int ExecuteNonQuery()
        {
            try
            {
                return _cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                LogException(ex);
                
            }
            return -1;
        }

        public override object ExecuteScalar()
        {
            try
            {
                return _cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            return null;
        }

        public override void Prepare()
        {
            try
            {
                _cmd.Prepare();
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        protected override DbParameter CreateDbParameter()
        {
            try
            {
                return _cmd.CreateParameter();

            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return null;

        }

        /// <summary>
        /// Forwards the requested behaviour and returns the provider's own reader, so the reader is
        /// not wrapped.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            try
            {
                return _cmd.ExecuteReader(behavior);
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return null;

        }
    }
}
