/*
 * Implements the adapter for OData sources, following the same pattern as the other adapters. The
 * constructor wires the communicator to this adapter and its database name. setWrappedConnections
 * builds one wrapper per OData connection, holding the OData queries that refer to it by name.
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

namespace BoardSharedStructures.Odata
{
	#region OData Adapter

	[Serializable]
	public class ODataAdapter : BoardSharedStructures.BoardConnectorAdapter
	{
        const string OdataQueriesFileName = "Board.Adapters.OData.Queries.bin";
        const string OdataConnectionsFileName = "Board.Adapters.OData.Connections.bin";

        private readonly ISerializeService _serializeService;

        private IBoardConnectorCommunicator _service;

		public override IBoardConnectorCommunicator Service
		{
			get { return _service; }
			set { _service = value; }
		}

		public override string FriendlyName
		{
			get { return "ODataAdapter"; }
		}

		public override string Description
		{
			get { return BoardSharedStructures.Properties.Settings.Default.ODataAdapterDescription; }
		}

		public override List<BoardConnectorConnection> Connections { get; set; }

		public override List<BoardConnectorQuery> Queries { get; set; }

		public override ObservableCollection<BoardConnectorConnectionWrapper> WrappedConnections { get; set; }

		public override string ImageUrl
		{
			get
			{
                // Builds the pack URI from the resource name and the name of the assembly that
                // contains this code.
                return BoardUtilities.Utils.GetPackUrlString("BoardSharedStructures.BoardConnector.Model.Adapters.OData.Image.ODataAdapter.png", Assembly.GetExecutingAssembly().GetName().Name);
			}
		}

		public override BoardConnectorExtractionType AdapterType
		{
			get
			{
				return BoardConnectorExtractionType.OData;
			}
		}

		public ODataAdapter(ISerializeService serializeService, IBoardConnectorCommunicator service)
		{
            BoardUtilities.BoardAsyncLogger.Log("", "", false);
            
            // If anything below throws, only the message is logged and the constructor returns
            // normally. WrappedConnections may then stay null, and a later setWrappedConnections
            // call would fail.
            try
            {
                _serializeService = serializeService;
                Service = service;
                Service.DBName = DbName;
                Service.Adapter = this;

                WrappedConnections = new ObservableCollection<BoardConnectorConnectionWrapper>();
                BoardAsyncLogger.Log(ServerSettings.Default.BoardPath + BoardSharedStructures.Properties.Settings.Default.LogPath, "[" + DateTime.Now + "] " + "ODataAdapter correctly created", false);
            }
            catch (Exception e)
            {
                BoardAsyncLogger.Log(ServerSettings.Default.BoardPath + BoardSharedStructures.Properties.Settings.Default.LogPath, "[" + DateTime.Now + "] " + e.Message, false);
            }
        }

		/// <summary>
		/// Requires Connections and Queries to be set. Each ODataConnection becomes one wrapper,
		/// and a query joins it when its Connection.ConnectionName equals the connection's name. A
		/// query whose connection name matches two connections therefore appears under both.
		/// Existing entries in WrappedConnections are kept.
		/// </summary>
		public override void setWrappedConnections()
		{
			foreach (var connection in Connections.OfType<ODataConnection>().ToList())
			{
				BoardConnectorConnectionWrapper cWrap = new BoardConnectorConnectionWrapper() { AdapterName = FriendlyName, Connection = connection as ODataConnection };

			    // The filtered query list is rebuilt for each connection, so with n connections
			    // the Queries list is scanned n times.
			    var odataQueries = Queries.OfType<ODataQuery>().ToList();
				foreach (var query in odataQueries)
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

	#endregion OData Adapter
}
