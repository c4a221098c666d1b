/*
 * Holds the settings for one Salesforce connection: user name, password, token, endpoint Uri, a
 * sandbox flag and a timeout. The base constructor assigns its Id.
 */
using BoardSilverlightSharedStructures;
using System;
using System.Security;

namespace BoardSharedStructures.Salesforce
{
    [Serializable]
    public sealed class SalesforceConnection : BoardConnectorConnection
    {
		public override string ConnectionName { get; set; }

		public override string Description { get; set; }

		public string Password { get; set; }

		public string Uri { get; set; }

		public string Token { get; set; }

		public bool IsSandbox { get; set; }

		public int ConnectionTimeout { get; set; }

		public string UserName { get; set; }
	}
}
