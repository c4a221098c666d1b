/*
 * Holds the settings for one REST connection: endpoint, user name, password as a string and as a
 * SecureString, certificate path, timeout and a Windows flag.
 */
using System;
using System.Security;

namespace BoardSharedStructures.REST
{
	[Serializable]
	public sealed class RESTConnection : BoardConnectorConnection
	{
		public override string ConnectionName { get; set; }

		public string CertificateFilePath { get; set; }

		public int ConnectionTimeout { get; set; }

		public string Password { get; set; }

		public string Uri { get; set; }

		public string UserName { get; set; }

		public override string Description { get; set; }

		public bool Windows { get; set; }

		public SecureString pwd { get; set; }
	}
}
