/*
 * Implements the sealed adapter for Salesforce. Construction links the communicator to this
 * adapter and hands it the database name resolved from the board context at that moment; later
 * changes to the context are not passed to the service. setWrappedConnections then builds the
 * connection-to-queries view from Connections and Queries, which must be filled first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using BoardSharedStructures.BoardConnector.BoardConnectorCore;
using BoardUtilities;
using BoardBaseClasses;

namespace BoardSharedStructures.Salesforce
{
	#region Salesforce Adapter

	[Serializable]
	public sealed class SalesforceAdapter : BoardSharedStructures.BoardConnectorAdapter
	{
        const string SalesforceQueriesFileName = "Board.Adapters.Salesforce.Queries.bin";
        const string SalesforceConnectionsFileName = "Board.Adapters.Salesforce.Connections.bin";

        private readonly ISerializeService _serializeService;

		private IBoardConnectorCommunicator _service;

		public override IBoardConnectorCommunicator Service
		{
			get { return _service; }
			set { _service = value; }
		}

		public override string FriendlyName
		{
			get { return "SalesforceAdapter"; }
		}

		public override string Description
		{
			get { return BoardSharedStructures.Properties.Settings.Default.SalesforceAdapterDescription; }
		}

		public override List<BoardConnectorConnection> Connections { get; set; }

		public override List<BoardConnectorQuery> Queries { get; set; }

		public override ObservableCollection<BoardConnectorConnectionWrapper> WrappedConnections { get; set; }

		public override string ImageUrl
		{
			get
			{
				// Built on each read from the resource path and the executing assembly's name.
				return BoardUtilities.Utils.GetPackUrlString("BoardSharedStructures.BoardConnector.Model.Adapters.Salesforce.Image.SalesforceAdapter.png", Assembly.GetExecutingAssembly().GetName().Name);
			}
		}

		public override BoardConnectorExtractionType AdapterType
		{
			get
			{
				return BoardConnectorExtractionType.Salesforce;
			}
		}

		public SalesforceAdapter(ISerializeService serializeService, IBoardConnectorCommunicator service)
		{
            // The service is stored first, so the two assignments after it reach a non-null object
            // when one is passed. On any exception here only the message is logged with a
            // timestamp, and the instance is still returned to the caller.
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
                BoardAsyncLogger.Log(ServerSettings.Default.BoardPath + BoardSharedStructures.Properties.Settings.Default.LogPath, "["+DateTime.Now+"] "+ e.Message, false);
            }
		}



		/// <summary>
		/// Only SalesforceConnection and SalesforceQuery items are considered; OfType skips other
		/// connection or query types in the lists. Example: connection "Prod" with queries pointing
		/// at "Prod" and "Test" yields one wrapper for Prod holding only the first query.
		/// </summary>
		public override void setWrappedConnections()
		{
			foreach (var connection in Connections.OfType<SalesforceConnection>().ToList())
			{
				BoardConnectorConnectionWrapper cWrap = new BoardConnectorConnectionWrapper() { AdapterName = FriendlyName, Connection = connection as SalesforceConnection };

				foreach (var query in Queries.OfType<SalesforceQuery>().ToList())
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

	#endregion Salesforce Adapter
}
