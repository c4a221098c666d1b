/*
 * Implements the adapter for REST sources. Its constructor points the communicator at this adapter
 * and the current database name. setWrappedConnections pairs each REST connection with the REST
 * queries that name it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using BoardSharedStructures.BoardConnector.BoardConnectorCore;
using BoardUtilities;
using BoardUtilities.Globalization;
using BoardBaseClasses;

namespace BoardSharedStructures.REST
{
	#region REST Adapter

	[Serializable]
	public class RESTAdapter : BoardSharedStructures.BoardConnectorAdapter
	{
        const string RestQueriesFileName = "Board.Adapters.REST.Queries.bin";
        const string RestConnectionsFileName = "Board.Adapters.REST.Connections.bin";

        private readonly ISerializeService _serializeService;
        private IBoardConnectorCommunicator _service;

		public override IBoardConnectorCommunicator Service
		{
			get { return _service; }
			set { _service = value; }
		}

		public override string FriendlyName
		{
			get { return "RESTAdapter"; }
		}

		public override string Description
		{
			get { return BoardSharedStructures.Properties.Settings.Default.RESTAdapterDescription; }
		}

		public override List<BoardConnectorConnection> Connections { get; set; }

		public override List<BoardConnectorQuery> Queries { get; set; }

		public override ObservableCollection<BoardConnectorConnectionWrapper> WrappedConnections { get; set; }

		public override string ImageUrl
		{
			get
			{
                // Resolved on each read from the resource name and the executing assembly's name.
                return BoardUtilities.Utils.GetPackUrlString("BoardSharedStructures.BoardConnector.Model.Adapters.REST.Image.RESTAdapter.png", Assembly.GetExecutingAssembly().GetName().Name);
			}
		}

		public override BoardConnectorExtractionType AdapterType
		{
			get
			{
				return BoardConnectorExtractionType.REST;
			}
		}

		/// <summary>
		/// Unlike the OData, Salesforce and BigQuery adapters, there is no try/catch here. A null
		/// service makes the DBName assignment throw NullReferenceException to the caller, and no
		/// adapter is created.
		/// </summary>
		public RESTAdapter(ISerializeService serializeService, IBoardConnectorCommunicator service)
		{
			_serializeService = serializeService;
			Service = service;
			Service.DBName = DbName;
			Service.Adapter = this;

			WrappedConnections = new ObservableCollection<BoardConnectorConnectionWrapper>();
		}



		/// <summary>
		/// Queries attach to a connection by equal ConnectionName, and connections with no matching
		/// query still get an empty wrapper. Connections and Queries must already be set, and
		/// WrappedConnections is appended to, not replaced.
		/// </summary>
		public override void setWrappedConnections()
		{
			foreach (var connection in Connections.OfType<RESTConnection>().ToList())
			{
				BoardConnectorConnectionWrapper cWrap = new BoardConnectorConnectionWrapper() { AdapterName = FriendlyName, Connection = connection as RESTConnection };

				foreach (var query in Queries.OfType<RESTQuery>().ToList())
				{
					if (query.Connection.ConnectionName == connection.ConnectionName)
					{
						cWrap.Queries.Add(new BoardConnectorQueryWrapper(query));
					}
				}
				WrappedConnections.Add(cWrap);
			}
		}
	}

	#endregion REST Adapter
}
