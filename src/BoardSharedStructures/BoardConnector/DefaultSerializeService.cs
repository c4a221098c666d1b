using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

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
                using (FileStream stream = File.Create(filePath))
                    new BinaryFormatter().Serialize(stream, items ?? new List<T>());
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
            using (FileStream stream = File.OpenRead(filePath))
                return (List<T>)new BinaryFormatter().Deserialize(stream);
        }
    }
}
