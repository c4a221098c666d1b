/*
 * Holds the settings for one OData connection, including both a plain Password string and a
 * SecureString pwd. No constructor is declared, so the base parameterless constructor gives each
 * instance a new Id.
 */
using BoardSilverlightSharedStructures;
using System;
using System.Security;

namespace BoardSharedStructures.Odata
{
	[Serializable]
	public sealed class ODataConnection : BoardConnectorConnection
	{
		public override string ConnectionName { get; set; }

		public string CertificateFilePath { get; set; }

		public int ConnectionTimeout { get; set; }

		public bool IsSecure { get; set; }

		public string Password { get; set; }

		public string Uri { get; set; }

		public string UserName { get; set; }

		public override string Description { get; set; }

		public bool Windows { get; set; }

		public SecureString pwd { get; set; }
	}
}
