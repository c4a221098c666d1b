/*
 * Writes and reads lists of connector queries and connections as binary files through
 * SerializationHelper. Writing reports failure as false instead of throwing. Reading returns an
 * empty list for a missing file and lets serializer or cast errors propagate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// Keeps the adapters' queries and connections in binary files (Board.Adapters.*.bin).
    /// </summary>
    public class DefaultSerializeService : ISerializeService
    {
        public bool SerializeQueries(string filePath, List<BoardConnectorQuery> queries)
        {
            return Serialize(filePath, queries);
        }

        public List<BoardConnectorQuery> DeserializeQueries(string filePath)
        {
            return Deserialize<BoardConnectorQuery>(filePath);
        }

        public bool SerializeConnections(string filePath, List<BoardConnectorConnection> connections)
        {
            return Serialize(filePath, connections);
        }

        public List<BoardConnectorConnection> DeserializeConnections(string filePath)
        {
            return Deserialize<BoardConnectorConnection>(filePath);
        }

        public bool Cleanup(string filePath)
        {
            // Returns true when the file is gone afterwards, including when it never existed; any
            // delete error gives false.
            try
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool Serialize<T>(string filePath, List<T> items)
        {
            try
            {
                // A null list is written as an empty one, so a later read yields an empty list
                // rather than null.
                SerializationHelper.SerializeToBinaryFile(items ?? new List<T>(), filePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static List<T> Deserialize<T>(string filePath)
        {
            if (!File.Exists(filePath))
                return new List<T>();
            // Throws InvalidCastException if the file holds anything other than a List<T>.
            return (List<T>)SerializationHelper.DeserializeFromBinaryFile(filePath);
        }
    }
}
