/*
 * Specializes GenericSpreadMetaData for data views by routing its extra-format hook on the
 * two-dimensional values array to FormatDigits.
 */
using System;
using System.ServiceModel;
using System.Web.Services;
using System.Xml.Serialization;

namespace BoardUtilities
{
	using System.IO.Compression;
	using BoardSharedStructures;

    [Serializable]
	public sealed class DataViewSpreadMetaData : GenericSpreadMetaData
	{
		protected override void CheckForAdditionalFormat( object[,] values )
		{
			FormatDigits( values );
		}

		private void FormatDigits( object[,] values )
		{
		}
	}
}
