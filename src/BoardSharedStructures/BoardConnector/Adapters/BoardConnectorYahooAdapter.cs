/*
 * Implements the sealed adapter for Yahoo. The constructor registers this adapter and the current
 * database name with its communicator. setWrappedConnections turns the flat Connections and
 * Queries lists into one wrapper per Yahoo connection, holding its Yahoo queries.
 */
using BoardSharedStructures.BoardConnector.BoardConnectorCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using BoardUtilities;
using BoardBaseClasses;

namespace BoardSharedStructures.Yahoo
{
	#region Yahoo Adapter

	[Serializable]
	public sealed class YahooAdapter : BoardSharedStructures.BoardConnectorAdapter
	{
        const string YahooQueriesFileName = "Board.Adapters.Yahoo.Queries.bin";
        const string YahooConnectionsFileName = "Board.Adapters.Yahoo.Connections.bin";

        private readonly ISerializeService _serializeService;


		private IBoardConnectorCommunicator _service;

		public override IBoardConnectorCommunicator Service
		{
			get { return _service; }
			set { _service = value; }
		}

		public override string FriendlyName
		{
			get { return "YahooAdapter"; }
		}

		public override string Description
		{
			get { return BoardSharedStructures.Properties.Settings.Default.YahooAdapterDescription; }
		}

		public override List<BoardConnectorConnection> Connections { get; set; }

		public override List<BoardConnectorQuery> Queries { get; set; }

		public override ObservableCollection<BoardConnectorConnectionWrapper> WrappedConnections { get; set; }

		public override string ImageUrl
		{
			get
			{
				// Built on each read from the resource path and the name of the executing
				// assembly.
				return BoardUtilities.Utils.GetPackUrlString("BoardSharedStructures.BoardConnector.Model.Adapters.Yahoo.Image.YahooAdapter.png", Assembly.GetExecutingAssembly().GetName().Name);
			}
		}

		public override BoardConnectorExtractionType AdapterType
		{
			get
			{
				return BoardConnectorExtractionType.Yahoo;
			}
		}

		/// <summary>
		/// Not guarded by try/catch, so a failure such as a null service propagates and no adapter
		/// is returned. DbName is read once here, and the service keeps that value.
		/// </summary>
		public YahooAdapter(ISerializeService serializeService, IBoardConnectorCommunicator service)
		{
			_serializeService = serializeService;
			Service = service;
			Service.DBName = DbName;
			Service.Adapter = this;

			WrappedConnections = new ObservableCollection<BoardConnectorConnectionWrapper>();
		}



		/// <summary>
		/// Both lists must be non-null. Matching compares the query's Connection.ConnectionName
		/// with the connection's name using ordinal string equality, so names that differ only in
		/// case do not match. Each call appends new wrappers to WrappedConnections.
		/// </summary>
		public override void setWrappedConnections()
		{
			foreach (var connection in Connections.OfType<YahooConnection>().ToList())
			{
				BoardConnectorConnectionWrapper cWrap = new BoardConnectorConnectionWrapper() { AdapterName = FriendlyName, Connection = connection as YahooConnection };

				foreach (var query in Queries.OfType<YahooQuery>().ToList())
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

	#endregion Yahoo Adapter
}
