/*
 * Salesforce adapter that ties a shared communicator service back to itself and groups its
 * connections with their queries for display. The constructor wires the service, creates an empty
 * WrappedConnections collection and logs the outcome, catching and logging any exception instead
 * of throwing it. Connections and Queries must be assigned before setWrappedConnections runs; it
 * then fills WrappedConnections with one wrapper per SalesforceConnection, holding the
 * SalesforceQuery entries that name that connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BoardSharedStructures.Properties;
using BoardUtilities;

namespace BoardSharedStructures.Salesforce
{
    /// <inheritdoc />
    /// <summary>
    /// Salesforce Adapter object
    /// Implementation of a single adaptar for Salesforce service
    /// </summary>
    [Serializable()]
    public sealed class SalesforceAdapter : BoardConnectorAdapter
    {
        IBoardConnectorCommunicator _service;
        readonly ISerializeService _serializeService;

        public override IBoardConnectorCommunicator Service
        {
            get { return _service; }
            set { _service = value; }
        }

        public override string Description => Settings.Default.SalesforceAdapterDescription;

        public override string FriendlyName => "SalesforceAdapter";

        public override List<BoardConnectorConnection> Connections { get; set; }

        public override List<BoardConnectorQuery> Queries { get; set; }

        public override ObservableCollection<BoardConnectorConnectionWrapper> WrappedConnections { get; set; }

        private const string SalesforceQueriesFileName = "Board.Adapters.Salesforce.Queries.bin";

        private const string SalesforceConnectionsFileName = "Board.Adapters.Salesforce.Connections.bin";

        /// <summary>
        /// Image url
        /// </summary>
        public override string ImageUrl
        {
            get
            {
                // WPF pack URI for an image resource compiled into the BoardSharedStructures
                // assembly.
                return "pack://application:,,,/BoardSharedStructures;component/BoardConnector/Model/Adapters/Salesforce/Image/SalesforceAdapter.png";
            }
        }

        public override BoardConnectorExtractionType AdapterType => BoardConnectorExtractionType.Salesforce;

        public SalesforceAdapter(ISerializeService serializeService, IBoardConnectorCommunicator service)
        {
            try
            {
                this._serializeService = serializeService;
                this.Service = service;
                // Gives the service this adapter's DbName and a back-reference to the adapter; a
                // null service throws here, the catch only logs it, and WrappedConnections is then
                // left unassigned.
                this.Service.DBName = this.DbName;
                this.Service.Adapter = this;
                this.WrappedConnections = new ObservableCollection<BoardConnectorConnectionWrapper>();

                // BoardPath and LogPath are joined directly, with no separator added between them.
                BoardAsyncLogger.Log(
                    ServerSettings.Default.BoardPath + Settings.Default.LogPath,
                    $"[{DateTime.Now}] Salesforce Adapter correctly created", false);

            }
            catch (Exception ex)
            {
                BoardAsyncLogger.Log(
                    ServerSettings.Default.BoardPath + Settings.Default.LogPath,
                    $"[{DateTime.Now}] {ex.Message}", false);
            }
        }

        /// <summary>
        /// Appends to WrappedConnections without clearing it, so each call adds another wrapper for
        /// every connection.
        /// </summary>
        public override void setWrappedConnections()
        {
            BoardConnectorConnectionWrapper connectionWrapper;
            // OfType keeps only SalesforceConnection items, skipping other connection types and
            // nulls; ToList takes a snapshot before iterating.
            foreach (var conn in Connections.ToList().OfType<SalesforceConnection>())
            {
                connectionWrapper = new BoardConnectorConnectionWrapper { AdapterName = this.FriendlyName, Connection = conn };
                foreach (var query in Queries.ToList().OfType<SalesforceQuery>())
                {
                    // Exact, case-sensitive name match: with connections A and B and queries q1→A,
                    // q2→B, q3→A, A's wrapper holds q1 and q3 in that order and B's holds q2.
                    // Every SalesforceQuery needs a non-null Connection to reach this comparison.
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
