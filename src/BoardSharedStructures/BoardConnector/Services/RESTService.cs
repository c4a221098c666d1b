/*
 * Implements the REST communicator. ExecuteQuery hands DBName, Adapter and its arguments to a
 * caller-supplied delegate, stores the table in TableResult and then signals the optional wait
 * handle. The list methods keep only REST items from the delegate's results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace BoardSharedStructures.BoardConnector.Services
{
    [Serializable]
    public class RESTService : IBoardConnectorCommunicator
    {
		private DataTable _tableResult = new DataTable();
		private BoardConnectorAdapter _adapter;
		private string _dbName;

		public BoardConnectorAdapter Adapter
		{
			get
			{
				return this._adapter;
			}
			set
			{
				this._adapter = value;
			}
		}

		public DataTable TableResult
		{
			get
			{
				return this._tableResult;
			}
			set
			{
				this._tableResult = value;
			}
		}

		public string DBName
		{
			get
			{
				return this._dbName;
			}
			set
			{
				this._dbName = value;
			}
		}

		/// <summary>
		/// The result is stored before the handle is set, so a thread released by waitH reads the
		/// new TableResult. If the delegate throws, waitH is not set.
		/// </summary>
		public void ExecuteQuery(REST.RESTConnection connection, REST.RESTQuery query, EventWaitHandle waitH, Func<string, BoardConnectorAdapter, BoardConnectorQuery, REST.RESTConnection, DataTable> executeQuery, Dispatcher dispatcher = null)
		{
            TableResult = executeQuery(this.DBName, this.Adapter, query, connection);
			if (waitH != null)
				waitH.Set();
		}

		/// <summary>
		/// Returns a new base-typed list holding only the RESTConnection items.
		/// </summary>
		public List<BoardConnectorConnection> getConnections(Func<string, List<BoardConnectorConnection>> BoardConnector_GetConnections)
		{
			List<REST.RESTConnection> connections = BoardConnector_GetConnections(DBName).OfType<REST.RESTConnection>().ToList();
			return new List<BoardConnectorConnection>(connections);
		}

		public List<BoardConnectorQuery> getQueries(Func<string, List<BoardConnectorQuery>> BoardConnector_GetQueries)
		{
			List<REST.RESTQuery> queries = BoardConnector_GetQueries(DBName).OfType<REST.RESTQuery>().ToList();
			return new List<BoardConnectorQuery>(queries);
		}
	}
}
