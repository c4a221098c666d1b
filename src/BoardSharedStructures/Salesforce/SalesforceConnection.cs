using BoardSharedStructures.Properties;
using System;

namespace BoardSharedStructures.Salesforce
{
    /// <summary>
    /// Connection object for Salesforce service
    /// </summary>
    [Serializable()]
    public sealed class SalesforceConnection : BoardConnectorConnection
    {
        /// <summary>
        /// name of connection
        /// </summary>
        public override string ConnectionName { get; set; }

        /// <summary>
        /// description of connection
        /// </summary>
        public override string Description { get; set; }

        /// <summary>
        /// The username to use for authentication.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// The password to use for authentication.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The security token to use for authentication.
        /// </summary>
        public string SecurityToken { get; set; }

        /// <summary>
        /// Number of seconds to attempt to connect before timing out.
        /// </summary>
        public int ConnectionTimeout { get; set; }


      
        /// <summary>
        /// Only the name is set. Description, Username, Password and SecurityToken stay null, and
        /// ConnectionTimeout stays 0 until assigned.
        /// </summary>
        public SalesforceConnection(string connectionName) {
            this.ConnectionName = connectionName;
        }

    }
}
