/*
 * Defines the abstract base that every connector adapter derives from. It fixes the members an
 * adapter exposes: name, description, image, adapter type, its communicator service, its
 * connections and queries, and the wrapped view built from them. It also supplies DbName from the
 * current board context.
 */
using BoardBaseClasses;
using BoardSharedStructures.BoardConnector.BoardConnectorCore;
using BoardUtilities;
using BoardUtilities.Globalization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BoardSharedStructures
{

	#region Adapter

	[Serializable]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	public abstract class BoardConnectorAdapter
	{
		/// <summary>
		/// Computed on every read from BoardContext.Current.AvailableDatabases and never stored, so
		/// the value follows the context at the time of the call.
		/// </summary>
		[DataMember]
		public string DbName
		{
			get { return BoardUtilities.Utils.GetFirstPermittedDb(BoardContext.Current.AvailableDatabases); }
		}

		[DataMember]
		public abstract string FriendlyName { get; }

		[DataMember]
		public abstract string Description { get; }

		[DataMember]
		public abstract IBoardConnectorCommunicator Service { get; set; }

		[DataMember]
		public abstract List<BoardConnectorConnection> Connections { get; set; }

		[DataMember]
		public abstract List<BoardConnectorQuery> Queries { get; set; }

		public abstract void setWrappedConnections();

		[DataMember]
		public abstract ObservableCollection<BoardConnectorConnectionWrapper> WrappedConnections { get; set; }

		[DataMember]
		public abstract string ImageUrl { get; }

		[DataMember]
		public abstract BoardConnectorExtractionType AdapterType { get; }
	}

	#endregion Adapter
}
