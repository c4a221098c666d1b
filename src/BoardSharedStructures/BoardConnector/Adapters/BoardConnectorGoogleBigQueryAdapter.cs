/*
 * Implements the adapter for Google BigQuery. The constructor links the adapter and its
 * communicator both ways, giving the service the database name and a reference back to this
 * adapter, so later service calls carry both. Once Connections and Queries are filled,
 * setWrappedConnections groups the BigQuery queries under the BigQuery connection they name and
 * exposes the result as WrappedConnections.
 */
using BoardBaseClasses;
using BoardSharedStructures.BoardConnector.BoardConnectorCore;
using BoardUtilities;
using BoardUtilities.Globalization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BoardSharedStructures.GoogleBigQuery
{
	#region GoogleBigQuery Adapter

	[Serializable]
	public class GoogleBigQueryAdapter : BoardSharedStructures.BoardConnectorAdapter
	{
        const string OdataQueriesFileName = "Board.Adapters.GoogleBigQuery.Queries.bin";
        const string OdataConnectionsFileName = "Board.Adapters.GoogleBigQuery.Connections.bin";

        private readonly ISerializeService _serializeService;

		private IBoardConnectorCommunicator _service;

		public override IBoardConnectorCommunicator Service
		{
			get { return _service; }
			set { _service = value; }
		}

		public override string FriendlyName
		{
			get { return "GoogleBigQueryAdapter"; }
		}

		public override string Description
		{
			get { return BoardSharedStructures.Properties.Settings.Default.GoogleBigQueryAdapterDescription; }
		}

		public override List<BoardConnectorConnection> Connections { get; set; }

		public override List<BoardConnectorQuery> Queries { get; set; }

		public override ObservableCollection<BoardConnectorConnectionWrapper> WrappedConnections { get; set; }

		public override string ImageUrl
		{
			get
			{
				// A fixed pack URI into this assembly's resources; the other adapters instead
				// build it from the executing assembly's name.
				return "pack://application:,,,/BoardSharedStructures;component/BoardConnector/Model/Adapters/GoogleBigQuery/Image/GoogleBigQueryAdapter.png";
			}
		}

		public override BoardConnectorExtractionType AdapterType
		{
			get
			{
				return BoardConnectorExtractionType.GoogleBigQuery;
			}
		}

        

		public GoogleBigQueryAdapter(ISerializeService serializeService, IBoardConnectorCommunicator service)
		{
            // Service must be assigned before its DBName and Adapter are set. Any exception in
            // this block is only logged by its message and not rethrown, so the caller still gets
            // an instance, possibly with WrappedConnections left null.
            try
            {
                _serializeService = serializeService;
                Service = service;
                Service.DBName = DbName;
                Service.Adapter = this;

                WrappedConnections = new ObservableCollection<BoardConnectorConnectionWrapper>();
                BoardAsyncLogger.Log(ServerSettings.Default.BoardPath + BoardSharedStructures.Properties.Settings.Default.LogPath, "[" + DateTime.Now + "] " + "Salesforce Adapter correctly created", false);
            }
            catch (Exception e)
            {
                BoardAsyncLogger.Log(ServerSettings.Default.BoardPath + BoardSharedStructures.Properties.Settings.Default.LogPath, "[" + DateTime.Now + "] " + e.Message, false);
            }
		}



		/// <summary>
		/// Connections and Queries must be non-null. Queries match by ConnectionName, not Id: with
		/// connections A and B and queries q1(A), q2(A), q3(C), A gets q1 and q2, B gets none and
		/// q3 is left out. Wrappers are appended without clearing, so a second call adds
		/// duplicates.
		/// </summary>
		public override void setWrappedConnections()
		{
			foreach (var connection in Connections.OfType<GoogleBigQueryConnection>().ToList())
			{
				BoardConnectorConnectionWrapper cWrap = new BoardConnectorConnectionWrapper() { AdapterName = FriendlyName, Connection = connection as GoogleBigQueryConnection };

				foreach (var query in Queries.OfType<GoogleBigQueryQuery>().ToList())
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

	#endregion GoogleBigQuery Adapter
}
