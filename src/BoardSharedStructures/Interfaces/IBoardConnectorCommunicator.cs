using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// Communicates with the connector to get its connections and queries
    /// </summary>
    public interface IBoardConnectorCommunicator
    {
        /// <summary>
        /// Database name
        /// </summary>
        string DBName { get; set; }

        /// <summary>
        /// Connector adapter
        /// </summary>
        BoardConnectorAdapter Adapter { get; set; }

        /// <summary>
        /// Gets the connections
        /// </summary>
        List<BoardConnectorConnection> getConnections(Func<string, List<BoardConnectorConnection>> BoardConnector_GetConnections);

        /// <summary>
        /// Gets the queries
        /// </summary>
        List<BoardConnectorQuery> getQueries(Func<string, List<BoardConnectorQuery>> BoardConnector_GetQueries);
    }
}
