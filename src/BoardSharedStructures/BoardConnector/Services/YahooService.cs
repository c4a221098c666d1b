/*
 * Implements the Yahoo communicator. ExecuteQuery passes DBName, Adapter and its arguments to the
 * supplied delegate, keeps the table in TableResult and then signals the optional wait handle. The
 * list methods keep only Yahoo connections and queries.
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
    public class YahooService : IBoardConnectorCommunicator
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
		/// TableResult is set before waitH.Set, so a waiting thread sees the new table. A throwing
		/// delegate leaves the handle unset and the old result in place.
		/// </summary>
		public void ExecuteQuery(Yahoo.YahooConnection connection, Yahoo.YahooQuery query, EventWaitHandle waitH, Func<string, BoardConnectorAdapter, BoardConnectorQuery, Yahoo.YahooConnection, DataTable> executeQuery, Dispatcher dispatcher = null)
		{
            TableResult = executeQuery.Invoke(this.DBName, this.Adapter, query, connection);
			if (waitH != null)
				waitH.Set();
		}

		/// <summary>
		/// Filters to YahooConnection and copies the items into a new base-typed list; getQueries
		/// does the same for YahooQuery.
		/// </summary>
		public List<BoardConnectorConnection> getConnections(Func<string, List<BoardConnectorConnection>> BoardConnector_GetConnections)
		{
			List<Yahoo.YahooConnection> connections = BoardConnector_GetConnections(DBName).OfType<Yahoo.YahooConnection>().ToList();
			return new List<BoardConnectorConnection>(connections);
		}

		public List<BoardConnectorQuery> getQueries(Func<string, List<BoardConnectorQuery>> BoardConnector_GetQueries)
		{
			List<Yahoo.YahooQuery> queries = BoardConnector_GetQueries(DBName).OfType<Yahoo.YahooQuery>().ToList();
			return new List<BoardConnectorQuery>(queries);
		}
	}
}
