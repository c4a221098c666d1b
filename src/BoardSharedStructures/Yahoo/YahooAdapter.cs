/*
 * Yahoo adapter with the same shape as the Salesforce one: the constructor ties the communicator
 * service to this adapter and prepares an empty WrappedConnections collection, and
 * setWrappedConnections groups YahooQuery entries under the YahooConnection they name. Exceptions
 * in the constructor are logged through BoardAsyncLogger and swallowed, so a failed construction
 * still returns an object.
 */
using BoardSharedStructures.Odata;
using BoardSharedStructures.Properties;
using BoardUtilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BoardSharedStructures.Yahoo
{
    /// <summary>
    /// Yahoo Adapter
    /// </summary>
    [Serializable]
    public class YahooAdapter : BoardConnectorAdapter
    {
        readonly ISerializeService _serializeService;

        private IBoardConnectorCommunicator _service;

        public override string FriendlyName => "YahooAdapter";

        public override string Description => Settings.Default.YahooAdapterDescription;

        public override IBoardConnectorCommunicator Service
        {
            get { return _service; }
            set { _service = value; }
        }

        public override List<BoardConnectorConnection> Connections { get; set; }

        public override List<BoardConnectorQuery> Queries { get; set; }

        public override ObservableCollection<BoardConnectorConnectionWrapper> WrappedConnections { get; set; }

        /// <summary>
        /// Image url
        /// </summary>
        public override string ImageUrl
        {
            get
            {
                // WPF pack URI for the Yahoo image resource inside the BoardSharedStructures
                // assembly.
                return "pack://application:,,,/BoardSharedStructures;component/BoardConnector/Model/Adapters/Yahoo/Image/YahooAdapter.png";
            }
        }

        /// <summary>
        /// Yahoo AdapterType
        /// </summary>
        public override BoardConnectorExtractionType AdapterType => BoardConnectorExtractionType.Yahoo;

        public YahooAdapter(ISerializeService serializeService, IBoardConnectorCommunicator service)
        {
            try
            {
                this._serializeService = serializeService;
                this.Service = service;
                // A null service throws here; the catch logs the message, and WrappedConnections
                // then stays unassigned.
                this.Service.DBName = this.DbName;
                this.Service.Adapter = this;
                this.WrappedConnections = new ObservableCollection<BoardConnectorConnectionWrapper>();

                BoardAsyncLogger.Log(
                    ServerSettings.Default.BoardPath + Settings.Default.LogPath,
                    $"[{DateTime.Now}] Yahoo Adapter correctly created", false);

            }
            catch (Exception ex)
            {
                BoardAsyncLogger.Log(
                    ServerSettings.Default.BoardPath + Settings.Default.LogPath,
                    $"[{DateTime.Now}] {ex.Message}", false);
            }
        }

        /// <summary>
        /// Adds to the existing collection on each call; Connections and Queries must already be
        /// set, because ToList on a null list throws ArgumentNullException.
        /// </summary>
        public override void setWrappedConnections()
        {
            BoardConnectorConnectionWrapper connectionWrapper;
            // Only YahooConnection items get wrappers, and a connection with no matching query
            // still gets an empty wrapper.
            foreach (var conn in Connections.ToList().OfType<YahooConnection>())
            {
                connectionWrapper = new BoardConnectorConnectionWrapper { AdapterName = this.FriendlyName, Connection = conn };
                foreach (var query in Queries.ToList().OfType<YahooQuery>())
                {
                    // Ordinal ConnectionName equality, so two connections that share a name each
                    // receive the same queries, and every YahooQuery needs a non-null Connection.
                    if (query.Connection.ConnectionName == conn.ConnectionName)
                    {
                        var wrapper = new BoardConnectorQueryWrapper(query);
                        connectionWrapper.Queries.Add(wrapper);
                    }
                }
                this.WrappedConnections.Add(connectionWrapper);
            }

        }
    }
}
