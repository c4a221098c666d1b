using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// Serialization service
    /// </summary>
    public interface ISerializeService
    {
        /// <summary>
        /// Serialize a list of queries
        /// </summary>
        /// <param name="filePath">File</param>
        /// <param name="queries">Queries</param>
        /// <returns>True if succesfully serialized</returns>
        bool SerializeQueries(string filePath, List<BoardConnectorQuery> queries);

        /// <summary>
        /// Deserialize a list of queries
        /// </summary>
        /// <param name="filePath">File</param>
        /// <returns>List of queries</returns>
        List<BoardConnectorQuery> DeserializeQueries(string filePath);

        /// <summary>
        /// Serialize a list of connections
        /// </summary>
        /// <param name="filePath">File</param>
        /// <param name="connections">Connections</param>
        /// <returns>True if succesfully serialized</returns>
        bool SerializeConnections(string filePath, List<BoardConnectorConnection> connections);

        /// <summary>
        /// Deserialize a list of connections
        /// </summary>
        /// <param name="filePath">File</param>
        /// <returns>List of connections</returns>
        List<BoardConnectorConnection> DeserializeConnections(string filePath);

        /// <summary>
        /// Cleanup a file
        /// </summary>
        /// <param name="filePath">File</param>
        /// <returns>True if successfully cleaned up</returns>
        bool Cleanup(string filePath);
    }
}
