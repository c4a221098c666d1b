/*
 * Implements the BigQuery communicator, which does no remote work itself. Each method forwards the
 * DBName and Adapter set by the adapter's constructor, plus its own arguments, to a delegate
 * supplied by the caller. It then reshapes the result into BigQuery-specific types. Both
 * properties must be set first, or null is passed on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BoardSharedStructures.BoardConnector.Services
{
    [Serializable]
    public class GoogleBigQueryService : IBoardConnectorCommunicator
    {
		private string _dbName;
		private BoardConnectorAdapter _adapter;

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

		public bool Login(GoogleBigQuery.GoogleBigQueryConnection connection, Func<string, BoardConnectorAdapter, BoardConnectorConnection, bool> login)
		{
			return login(this.DBName, this.Adapter, connection);
		}

		/// <summary>
		/// Each BoardConnectorTable is converted with as, so an entry that is not a BigQueryTable
		/// is added as null. If the delegate throws, the error is shown in a message box and the
		/// tables gathered so far, possibly none, are returned.
		/// </summary>
		public ObservableCollection<GoogleBigQuery.Model.BigQueryTable> GetTables(string datasetID, GoogleBigQuery.GoogleBigQueryConnection connection, Func<string, BoardConnectorAdapter, GoogleBigQuery.GoogleBigQueryConnection, ObservableCollection<BoardConnectorTable>> getAllTables)
		{
			ObservableCollection<GoogleBigQuery.Model.BigQueryTable> tables = new ObservableCollection<GoogleBigQuery.Model.BigQueryTable>();
			try
			{
				ObservableCollection<BoardConnectorTable> bqTables = getAllTables(this.DBName, this.Adapter, connection);
				foreach (BoardConnectorTable bqTable in bqTables)
				{
					tables.Add(bqTable as GoogleBigQuery.Model.BigQueryTable);
				}
			}
			catch (Exception e)
			{
				BoardUtilities.BoardMessageBox.Show("Error retriving GoogleBigQuery Tables [" + e.Message + "]");
			}
			return tables;
		}

		public System.Data.DataTable ExecuteQuery(BoardConnectorQuery query, GoogleBigQuery.GoogleBigQueryConnection connection, Func<string, BoardConnectorAdapter, BoardConnectorQuery, GoogleBigQuery.GoogleBigQueryConnection, System.Data.DataTable> executeQuery)
		{
			System.Data.DataTable result = executeQuery(this.DBName, this.Adapter, query, connection);
			return result;
		}

		/// <summary>
		/// Keeps only GoogleBigQueryConnection items from the delegate's result and copies them
		/// into a new base-typed list; getQueries does the same for GoogleBigQueryQuery.
		/// </summary>
		public List<BoardConnectorConnection> getConnections(Func<string, List<BoardConnectorConnection>> BoardConnector_GetConnections)
		{
			List<GoogleBigQuery.GoogleBigQueryConnection> connections = BoardConnector_GetConnections(DBName).OfType<GoogleBigQuery.GoogleBigQueryConnection>().ToList();
			return new List<BoardConnectorConnection>(connections);
		}

		public List<BoardConnectorQuery> getQueries(Func<string, List<BoardConnectorQuery>> BoardConnector_GetQueries)
		{
			List<GoogleBigQuery.GoogleBigQueryQuery> queries = BoardConnector_GetQueries(DBName).OfType<GoogleBigQuery.GoogleBigQueryQuery>().ToList();
			return new List<BoardConnectorQuery>(queries);
		}
	}
}
