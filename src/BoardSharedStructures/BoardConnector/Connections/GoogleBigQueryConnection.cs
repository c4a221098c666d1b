/*
 * Holds the settings for one Google BigQuery connection: credentials, certificate path, account,
 * project and dataset identifiers, and a timeout.
 */
using BoardSilverlightSharedStructures;
using System;

namespace BoardSharedStructures.GoogleBigQuery
{
	[Serializable]
	public sealed class GoogleBigQueryConnection : BoardConnectorConnection
	{
		public override string ConnectionName { get; set; }

		public override string Description { get; set; }

		public string Password { get; set; }

		public string CertificateFilePath { get; set; }

		public string ServiceAccountEmail { get; set; }

		public string ProjectID { get; set; }

		public int ConnectionTimeout { get; set; }

		public string DatasetID { get; set; }

		/// <summary>
		/// The only constructor requires a name. The base constructor has already assigned a new
		/// Id, and the remaining properties keep their defaults.
		/// </summary>
		public GoogleBigQueryConnection(string connectionName)
		{
			ConnectionName = connectionName;
		}
	}
}
