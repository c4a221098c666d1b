using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using BoardSharedStructures;
using BoardUtilities;
using System;

namespace BoardSharedStructures.REST
{
    /// <summary>
    /// Contains data and methods for rest adapter.
    /// </summary>
    [System.Serializable]
    public class RESTAdapter : BoardConnectorAdapter
    {
        /// <summary>
        /// Serialization service
        /// </summary>
        private readonly ISerializeService _serializeService;

        /// <summary>
        /// Communicator service
        /// </summary>
        private IBoardConnectorCommunicator _service;

        /// <summary>
        /// Gets the friendly name.
        /// </summary>
        /// <value>The friendly name.</value>
        public override string FriendlyName { get { return "RESTAdapter"; } }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public override string Description { get { return Properties.Settings.Default.RESTAdapterDescription; } }

        /// <summary>
        /// Service to be used
        /// </summary>
        public override IBoardConnectorCommunicator Service
        {
            get { return _service; }
            set { _service = value; }
        }

        /// <summary>
        /// Gets or sets the Adapter's connections.
        /// </summary>
        /// <value>The connections.</value>
        public override List<BoardConnectorConnection> Connections { get; set; }

        /// <summary>
        /// Gets or sets the queries.
        /// </summary>
        /// <value>The queries.</value>
        public override List<BoardConnectorQuery> Queries { get; set; }

        /// <summary>
        /// Gets or sets the wrapped connections.
        /// </summary>
        /// <value>The wrapped connections.</value>
        public override ObservableCollection<BoardConnectorConnectionWrapper> WrappedConnections { get; set; }

        /// <summary>
        /// Gets the image URL.
        /// </summary>
        /// <value>The image URL.</value>
        public override string ImageUrl { get { return "pack://application:,,,/BoardSharedStructures;component/BoardConnector/Model/Adapters/REST/Image/RESTAdapter.png"; } }

        /// <summary>
        /// Gets the type of the adapter.
        /// </summary>
        /// <value>The type of the adapter.</value>
        public override BoardConnectorExtractionType AdapterType { get { return BoardConnectorExtractionType.REST; } }

        /// <summary>
        /// A null service is accepted and leaves Service null. Any exception is logged, not thrown,
        /// and later fields keep their defaults.
        /// </summary>
        public RESTAdapter(ISerializeService serializeService, IBoardConnectorCommunicator service)
        {
            try
            {
                _serializeService = serializeService;
                if (service != null)
                {
                    Service = service;
                    Service.DBName = DbName;
                    // Gives the service a back-reference to this adapter.
                    Service.Adapter = this;
                }
                WrappedConnections = new ObservableCollection<BoardConnectorConnectionWrapper>();
                BoardAsyncLogger.Log(ServerSettings.Default.BoardPath +
                                        Properties.Settings.Default.LogPath,
                                        "[" + DateTime.Now + "] REST Adapter correctly created", false);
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
            // One wrapper per REST connection, holding the REST queries whose connection has the
            // same name. Connections and Queries must be non-null. WrappedConnections is never
            // cleared, so repeated calls add duplicate wrappers.
            List<RESTConnection> connections = Connections.OfType<RESTConnection>().ToList();
            BoardConnectorConnectionWrapper wrapper;
            foreach (RESTConnection connection in connections)
            {
                wrapper = new BoardConnectorConnectionWrapper() { AdapterName = FriendlyName, Connection = connection };
                List<RESTQuery> queries = Queries.OfType<RESTQuery>().ToList();
                foreach (RESTQuery query in queries)
                {
                    // The names must match exactly, case included. A query with a null Connection
                    // throws here.
                    if (query.Connection.ConnectionName == connection.ConnectionName)
                    {
                        wrapper.Queries.Add(new BoardConnectorQueryWrapper((RESTQuery)query));
                    }
                }
                WrappedConnections.Add(wrapper);
            }
        }
    }
}
