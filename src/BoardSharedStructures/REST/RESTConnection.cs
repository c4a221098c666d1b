using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using System;

namespace BoardSharedStructures.REST
{
    /// <summary>
    /// Contains connection data for REST adapter.
    /// </summary>
    [System.Serializable]
    public sealed class RESTConnection : BoardConnectorConnection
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
        /// Rest User 
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Rest Password 
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// Rest Connection timeout
        /// </summary>
        public int ConnectionTimeout { get; set; }

        /// <summary>
        /// Rest Param1
        /// </summary>
        public string Param1 { get; set; }

        /// <summary>
        /// Rest Param2
        /// </summary>
        public string Param2 { get; set; }

        /// <summary>
        /// Rest Value1
        /// </summary>
        public string Value1 { get; set; }

        /// <summary>
        /// Rest Value2
        /// </summary>
        public string Value2 { get; set; }

        /// <summary>
        /// Authorization Type
        /// </summary>
        public AUTHTYPE AuthType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RESTConnection" /> class.
        /// </summary>
        /// <param name="connectionName">The connection's name.</param>
        public RESTConnection(string connectionName) 
        { 
            // Only the name is set. URL, credentials and parameters stay null, ConnectionTimeout
            // stays 0, and AuthType and SubType hold their default value of 0.
            ConnectionName = connectionName;         
        }

        /// <summary>
        /// The sub-type is kept apart from AuthType and is not set by the constructor.
        /// </summary>
        RESTCONNECTIONSUBTYPE subType;
        public RESTCONNECTIONSUBTYPE SubType
        {
            get { return subType; }
            set { subType = value; }
        }

    }
}
