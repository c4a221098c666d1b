/*
 * Holds a Yahoo connection, which carries only the inherited Id, a name and a description.
 */
using BoardSilverlightSharedStructures;
using System;

namespace BoardSharedStructures.Yahoo
{
	[Serializable]
	public sealed class YahooConnection : BoardConnectorConnection
	{
		public override string ConnectionName { get; set; }

		public override string Description { get; set; }
	}
}
