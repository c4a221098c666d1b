using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A query as listed under its connection.
    /// </summary>
    [Serializable]
    public class BoardConnectorQueryWrapper
    {
        /// <summary>
        /// The wrapped query
        /// </summary>
        public BoardConnectorQuery Query { get; private set; }

        public BoardConnectorQueryWrapper(BoardConnectorQuery query)
        {
            Query = query;
        }
    }
}
