/*
 * Implements the Salesforce communicator. Login, logout, query execution and metadata reads are
 * each a single call to a caller-supplied delegate with DBName and Adapter prepended, and the
 * results are narrowed to Salesforce model types. ExplodeQuery works locally, expanding a SELECT *
 * into the field list obtained from GetTableDetails.
 */
using BoardSharedStructures.Salesforce;
using BoardSharedStructures.Salesforce.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace BoardSharedStructures.BoardConnector.Services
{
    [Serializable]
    public class SalesforceService : IBoardConnectorCommunicator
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

		public bool Login(SalesforceConnection connection, Func<string, BoardConnectorAdapter, BoardConnectorConnection, bool> login)
		{
			return login(this.DBName, this.Adapter, connection);
		}

		public bool Logout(SalesforceConnection connection, Func<string, BoardConnectorAdapter, BoardConnectorConnection, bool> logout)
		{
			return logout(this.DBName, this.Adapter, connection);
		}

		public DataTable ExecuteQueryToSalesforce(BoardConnectorQuery query, BoardConnectorConnection connection, Func<string, BoardConnectorAdapter, BoardConnectorQuery, BoardConnectorConnection, DataTable> executeQuery)
		{
			DataTable result = executeQuery(this.DBName, this.Adapter, query, connection);
			return result;
		}

		/// <summary>
		/// Elements are converted with as, so an entry that is not a TableModel appears in the list
		/// as null; GetTableDetails does the same for FieldModel.
		/// </summary>
		public List<TableModel> GetAllTables(BoardConnectorConnection connection, Func<string, BoardConnectorAdapter, BoardConnectorConnection, ObservableCollection<BoardConnectorTable>> getAllTables)
		{
			List<TableModel> tables = new List<TableModel>();
			ObservableCollection<BoardConnectorTable> _tables = getAllTables(this.DBName, this.Adapter, connection);
			_tables.ToList().ForEach(x => tables.Add(x as TableModel));
			return tables;
		}

		public List<FieldModel> GetTableDetails(TableModel table, BoardConnectorConnection connection, Func<string, BoardConnectorAdapter, BoardConnectorTable, BoardConnectorConnection, ObservableCollection<BoardConnectorField>> getAllFields)
		{
			List<FieldModel> fields = new List<FieldModel>();
			ObservableCollection<BoardConnectorField> _fields = getAllFields(this.DBName, this.Adapter, table, connection);
			_fields.ToList().ForEach(x => fields.Add(x as FieldModel));
			return fields;
		}


		/// <summary>
		/// Expands only when the upper-cased query contains "SELECT *" and FindTableName returns a
		/// non-blank name. Otherwise the query is returned unchanged, or String.Empty for blank
		/// input. Example: "select * from Account" with fields Id and Name becomes "select Id, Name
		/// from Account". Every asterisk in the text is replaced, and an empty field list makes the
		/// index -1 access throw.
		/// </summary>
		public string ExplodeQuery(string query, List<FieldModel> fields)
		{
			if (String.IsNullOrWhiteSpace(query))
				return String.Empty;

			string tableName = SalesforceUtils.FindTableName(query);
			if (query.ToUpper().Contains("SELECT *") && !String.IsNullOrWhiteSpace(tableName))
			{
				var filedstr = "";
				for (int i = 0; i < fields.Count() - 1; i++)
				{
					filedstr += fields[i].Name + ", ";
				}
				filedstr += fields[fields.Count() - 1].Name;

				query = query.Replace("*", filedstr);
				return query;
			}
			return query;
		}


		/// <summary>
		/// Narrows the delegate's result to SalesforceConnection items in a new base-typed list.
		/// </summary>
		public List<BoardConnectorConnection> getConnections(Func<string, List<BoardConnectorConnection>> BoardConnector_GetConnections)
		{
			List<SalesforceConnection> connections = BoardConnector_GetConnections(DBName).OfType<SalesforceConnection>().ToList();
			return new List<BoardConnectorConnection>(connections);
		}

		public List<BoardConnectorQuery> getQueries(Func<string, List<BoardConnectorQuery>> BoardConnector_GetQueries)
		{
			List<SalesforceQuery> queries = BoardConnector_GetQueries(DBName).OfType<SalesforceQuery>().ToList();
			return new List<BoardConnectorQuery>(queries);
		}
	}
}
