using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using System;

namespace BoardSharedStructures.Odata
{
    /// <summary>
    /// Contains connection data for OData adapter.
    /// </summary>
    [System.Serializable]
    public sealed class ODataConnection : BoardConnectorConnection
    {
        /// <summary>
        /// Gets or sets the connection's name.
        /// </summary>
        /// <value>The connection's name.</value>
        public override string ConnectionName { get; set; }

        /// <summary>
        /// Gets or sets the connection's description.
        /// </summary>
        /// <value>The connection's description.</value>
        public override string Description { get; set; }

        /// <summary>
        /// URL complete (Es.: http://services.odata.org/V4/Northwind/Northwind.svc/)
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// OData User 
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// OData Password 
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// OData Connection timeout
        /// </summary>
        public int ConnectionTimeout { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ODataConnection" /> class.
        /// </summary>
        /// <param name="connectionName">The connection's name.</param>
        public ODataConnection(string connectionName) { ConnectionName = connectionName; }
    }
}
