using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using System.Collections.ObjectModel;
using BoardSharedStructures;
using BoardUtilities;
using BoardUtilities.Globalization;
using System.Windows.Controls;
using System;

namespace BoardSharedStructures.Odata
{
    /// <summary>
    /// Contains data and methods for odata adapter.
    /// </summary>
    [System.Serializable]
    public class ODataAdapter : BoardConnectorAdapter
    {
        /// <summary>
        /// Queries file name
        /// </summary>
        private const string OdataQueriesFileName = "Board.Adapters.Odata.Queries.bin";
        /// <summary>
        /// Connections file name
        /// </summary>
        private const string OdataConnectionsFileName = "Board.Adapters.Odata.Connections.bin";
        /// <summary>
        /// Serialization service
        /// </summary>
        private readonly ISerializeService _serializeService;

        /// <summary>
        /// Communicator service
        /// </summary>
        [DataMember]
        private IBoardConnectorCommunicator _service;

        /// <summary>
        /// Service to be used
        /// </summary>
        [DataMember]
        public override IBoardConnectorCommunicator Service
        {
            get { return _service; }
            set { _service = value; }
        }

        /// <summary>
        /// Gets the friendly name.
        /// </summary>
        /// <value>The friendly name.</value>
        [DataMember]
        public override string FriendlyName { get { return "OdataAdapter"; } }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        [DataMember]
        public override string Description { get { return Properties.Settings.Default.ODataAdapterDescription; } }

        /// <summary>
        /// Gets or sets the Adapter's connections.
        /// </summary>
        /// <value>The connections.</value>
        [DataMember]
        public override List<BoardConnectorConnection> Connections { get; set; }

        /// <summary>
        /// Gets or sets the queries.
        /// </summary>
        /// <value>The queries.</value>
        [DataMember]
        public override List<BoardConnectorQuery> Queries { get; set; }

        /// <summary>
        /// Gets or sets the wrapped connections.
        /// </summary>
        /// <value>The wrapped connections.</value>

        [DataMember]
        public override ObservableCollection<BoardConnectorConnectionWrapper> WrappedConnections { get; set; }

        /// <summary>
        /// Gets the image URL.
        /// </summary>
        /// <value>The image URL.</value>
        [DataMember]
        public override string ImageUrl { get { return "pack://application:,,,/BoardSharedStructures;component/BoardConnector/Model/Adapters/OData/Image/OdataAdapter.png"; } }

        /// <summary>
        /// Gets the type of the adapter.
        /// </summary>
        /// <value>The type of the adapter.</value>
        [DataMember]
        public override BoardConnectorExtractionType AdapterType { get { return BoardConnectorExtractionType.OData; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="ODataAdapter" /> class.
        /// </summary>
        /// <param name="serializeService">The serialize service.</param>
        /// <param name="service">The communicator service.</param>
        public ODataAdapter(ISerializeService serializeService, IBoardConnectorCommunicator service)
        {
            // Every exception here is logged and swallowed, so construction never throws. Fields
            // after the failing step keep their defaults. For example, a null service fails at
            // DBName and leaves WrappedConnections null.
            try
            {
                _serializeService = serializeService;
                Service = service;
                Service.DBName = DbName;
                // Gives the service a back-reference to this adapter.
                Service.Adapter = this;
                WrappedConnections = new ObservableCollection<BoardConnectorConnectionWrapper>();
                BoardAsyncLogger.Log(ServerSettings.Default.BoardPath +
                                        Properties.Settings.Default.LogPath,
                                        "[" + DateTime.Now + "] ODATA Adapter correctly created", false);
            }
            catch (Exception ex)
            {
                BoardAsyncLogger.Log(ServerSettings.Default.BoardPath +
                                        Properties.Settings.Default.LogPath,
                                        "[" + DateTime.Now + "] " + ex.Message, false);
            }
        }

        /// <summary>
        /// Sets the wrapped connections.
        /// </summary>
        public override void setWrappedConnections()
        {
            // Builds one wrapper per OData connection, holding the OData queries whose connection
            // has the same name. Connections and Queries must be non-null. WrappedConnections is
            // appended to and never cleared, so calling this twice adds each wrapper twice.
            List<ODataConnection> connections = Connections.OfType<ODataConnection>().ToList();
            BoardConnectorConnectionWrapper wrapper;
            foreach (ODataConnection connection in connections)
            {
                wrapper = new BoardConnectorConnectionWrapper() { AdapterName = FriendlyName, Connection = connection };
                List<ODataQuery> queries = Queries.OfType<ODataQuery>().ToList();
                foreach (ODataQuery query in queries)
                {
                    // The names must match exactly, case included. A query with a null Connection
                    // throws here.
                    if (query.Connection.ConnectionName == connection.ConnectionName)
                    {
                        wrapper.Queries.Add(new BoardConnectorQueryWrapper((ODataQuery)query));
                    }
                }
                WrappedConnections.Add(wrapper);
            }
        }
    }
}
