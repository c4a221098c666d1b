using System;

namespace BoardSharedStructures.Yahoo
{
    /// <summary>
    /// Yahoo Connection
    /// </summary>
    [Serializable]
    public class YahooConnection : BoardConnectorConnection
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
        /// Url of the service
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Username for service auth
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Password for service auth
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Number of seconds to attempt to connect before timing out.
        /// </summary>
        public int ConnectionTimeout { get; set; }

        public string Param1 { get; set; }

        public string Param2 { get; set; }

        public string Value1 { get; set; }

        public string Value2 { get; set; }

        public AUTHTYPE AuthType { get; set; }

        private RESTCONNECTIONSUBTYPE subType;

        /// <summary>
        /// Only the name is set. Url and the credential and parameter strings stay null,
        /// ConnectionTimeout stays 0, and AuthType and SubType hold their enums' zero value until
        /// assigned.
        /// </summary>
        public YahooConnection(string connectionName)
        {
            this.ConnectionName = connectionName;
        }

        /// <summary>
        /// The explicit backing field makes this behave like an auto-property; the accessors add no
        /// checks.
        /// </summary>
        public RESTCONNECTIONSUBTYPE SubType
        {
            get { return subType; }
            set { subType = value; }
        }
    }
}
