using System;
using System.Collections.ObjectModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// A connection of an adapter together with the queries that run on it.
    /// </summary>
    [Serializable]
    public class BoardConnectorConnectionWrapper
    {
        private readonly ObservableCollection<BoardConnectorQueryWrapper> _queries = new ObservableCollection<BoardConnectorQueryWrapper>();

        /// <summary>
        /// Friendly name of the adapter the connection belongs to
        /// </summary>
        public string AdapterName { get; set; }

        /// <summary>
        /// The wrapped connection
        /// </summary>
        public BoardConnectorConnection Connection { get; set; }

        /// <summary>
        /// The queries of the connection
        /// </summary>
        public ObservableCollection<BoardConnectorQueryWrapper> Queries
        {
            get { return _queries; }
        }
    }
}
