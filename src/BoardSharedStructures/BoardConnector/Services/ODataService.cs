/*
 * Implements the OData communicator by forwarding DBName and Adapter with each request to
 * caller-supplied delegates. Query and count results are not returned but stored in TableResult
 * and CountValue. The optional wait handle is signalled afterwards, so a thread that waits on it
 * can then read the stored value. LoadData copies the returned entity sets into a new metadata
 * container.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace BoardSharedStructures.BoardConnector.Services
{
    [Serializable]
    public class ODataService : IBoardConnectorCommunicator
    {
		private DataTable _tableResult = new DataTable();
		private string _countValue = "";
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

		public string CountValue
		{
			get
			{
				return this._countValue;
			}
			set
			{
				this._countValue = value;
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

		public bool Login(Odata.ODataConnection connection, Func<string, BoardConnectorAdapter, BoardConnectorConnection, bool> login)
		{
			return login(this.DBName, this.Adapter, connection);
		}

		/// <summary>
		/// TableResult is assigned before waitH.Set, so a waiter released by the handle sees the
		/// new table. If the delegate throws, the handle is never set and TableResult keeps its
		/// previous value.
		/// </summary>
		public void ExecuteQuery(Odata.ODataConnection connection, Odata.ODataQuery query, EventWaitHandle waitH, Func<string, BoardConnectorAdapter, BoardConnectorQuery, Odata.ODataConnection, DataTable> executeQuery, Dispatcher dispatcher = null)
		{
            TableResult = executeQuery(this.DBName, this.Adapter, query, connection);
			if (waitH != null)
				waitH.Set();
		}

		/// <summary>
		/// Same pattern as ExecuteQuery: the delegate's string result is stored in CountValue
		/// before the handle is signalled.
		/// </summary>
		public void ExecuteCount(BoardConnectorConnection connection, BoardConnectorQuery query, EventWaitHandle waitH, Func<string, BoardConnectorAdapter, BoardConnectorQuery, BoardConnectorConnection, string> executeCount, Dispatcher dispatcher = null)
		{
			CountValue = executeCount(this.DBName, this.Adapter, query, connection);
			if (waitH != null)
				waitH.Set();
		}

		/// <summary>
		/// Every element is cast to EntitySet, so any other table type throws InvalidCastException.
		/// That error, or any delegate failure, is swallowed and null is returned instead of a
		/// container. On success the container holds a new EntitySet per entity, with only Name and
		/// EntityType copied.
		/// </summary>
		public Odata.Model.EntityContainer LoadData(BoardConnectorConnection connection, Func<string, BoardConnectorAdapter, BoardConnectorConnection, ObservableCollection<BoardConnectorTable>> getAllTables)
		{
			Odata.Model.EntityContainer loadedMetadata = new Odata.Model.EntityContainer();
			try
			{
				ObservableCollection<BoardConnectorTable> entities = getAllTables(this.DBName, Adapter, connection);
				foreach (Odata.Model.EntitySet entity in entities)
				{
					Odata.Model.EntitySet entitySet = new Odata.Model.EntitySet();
					entitySet.Name = entity.Name;
					entitySet.EntityType = entity.EntityType;
					loadedMetadata.EntitySets.Add(entitySet);
                    
				}
				return loadedMetadata;
			}
			catch (Exception)
			{
			}
			return null;
		}

		public List<BoardConnectorConnection> getConnections(Func<string, List<BoardConnectorConnection>> BoardConnector_GetConnections)
		{
			List<Odata.ODataConnection> connections = BoardConnector_GetConnections(DBName).OfType<Odata.ODataConnection>().ToList();
			return new List<BoardConnectorConnection>(connections);
		}

		public List<BoardConnectorQuery> getQueries(Func<string, List<BoardConnectorQuery>> BoardConnector_GetQueries)
		{
			List<Odata.ODataQuery> queries = BoardConnector_GetQueries(DBName).OfType<Odata.ODataQuery>().ToList();
			return new List<BoardConnectorQuery>(queries);
		}
	}
}
