using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using BoardApiContract;

namespace BoardSharedStructures
{
	using System;
	using System.Collections.Generic;
	using System.ServiceModel;
	using BoardUtilities;

	/// <summary>
	/// Simple connection agent to get SAPRepositoryMetadata and SAPQueryMetaData objects
	/// </summary>
	public class SAPUtils
	{
		private readonly NetTcpBinding tcpBinding;

		private ChannelFactory<IBoardApi> chFactory;
		private IBoardApi boardApi;

		public SAPUtils()
		{
			tcpBinding = new NetTcpBinding(SecurityMode.None)
			{
				MaxBufferPoolSize = 20971520,
				MaxBufferSize = 2621440,
				MaxReceivedMessageSize = 2621440,
				ReaderQuotas = { MaxStringContentLength = 16777216 },
				OpenTimeout = TimeSpan.FromSeconds(20),
				CloseTimeout = TimeSpan.FromSeconds(20),
				SendTimeout = TimeSpan.FromSeconds(20),
				ReceiveTimeout = TimeSpan.FromSeconds(20)
			};
		}

		private void Connect(string uri)
		{
			var endpointAddress = new EndpointAddress(new Uri(uri));
			chFactory = new ChannelFactory<IBoardApi>(tcpBinding, endpointAddress);
			boardApi = chFactory.CreateChannel();
			((IContextChannel)boardApi).OperationTimeout = TimeSpan.FromSeconds(40);
			((ICommunicationObject)boardApi).Faulted += Connection_Faulted;
		}

		private void Connection_Faulted(object sender, EventArgs e)
		{
			chFactory.Abort();
			boardApi = null;
			chFactory = null;
		}

		private void Disconnect()
		{
			if (chFactory != null)
				chFactory.Close();
			boardApi = null;
			chFactory = null;
		}

		/// <summary>
		/// Retrieves metadata about queries currently available at a given server
		/// </summary>
		/// <param name="uri">URI of a server</param>
		/// <returns>SAPRepositoryMetadata object</returns>
		public SAPRepositoryMetadata GetRepositoryMetadataList(string uri)
		{
			try
			{
				uri = "net.tcp://" + uri;
				Connect(uri);
				return new SAPRepositoryMetadata(boardApi.GetRepositoryMetadata());
			}
			finally
			{
				Disconnect();
			}
		}

		/// <summary>
		/// Retrieves metadata about specific query from a given server
		/// </summary>
		/// <param name="uri">URI of a server</param>
		/// <param name="query">Query to extract metadata from</param>
		/// <returns>SAPQueryMetaData object</returns>
		public SAPQueryMetaData GetQueryMetadata(string uri, string query)
		{
			try
			{
				uri = "net.tcp://" + uri;
				Connect(uri);
				var queryMetadata = new SAPQueryMetaData(boardApi.GetExtractionMetadata(query));
				var isHttpsEnabled = boardApi.IsHttpsEnabled();
				var port = isHttpsEnabled ? boardApi.GetHttpsPort() : boardApi.GetHttpPort();
				var cleanUri = uri.Trim(' ');
				var match = Regex.Match(cleanUri, "^net.tcp://(.+?)(?::[0-9]+)?/?$");
				var srv = match.Groups[1].Captures[0].Value;
				queryMetadata.BaseURL = isHttpsEnabled ? string.Format("https://{0}:{1}/?name={2}{3}", srv, port, query, string.Empty) : string.Format("http://{0}:{1}/?name={2}{3}", srv, port, query, string.Empty);
				return queryMetadata;
			}
			finally
			{
				Disconnect();
			}
		}
	}

	/// <summary>
	/// Contains list of SerializableRepositoryMetadata objects with descriptions of repositories available on a given server
	/// </summary>
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	[Serializable]
	public sealed class SAPRepositoryMetadata : IServerActionResponse
	{
		private List<SerializableRepositoryMetadata> _repositoryMetadataList;

		/// <summary>
		/// Initializes a Repository from RepositoryMetadataList object
		/// </summary>
		/// <param name="repositoryMetadataList">RepositoryMetadataList object received from the server</param>
		public SAPRepositoryMetadata(RepositoryMetadataList repositoryMetadataList)
		{
			RepositoryMetadataList.AddRange(repositoryMetadataList.Select(x => new SerializableRepositoryMetadata(x)));
		}

		/// <summary>
		/// Used for deserialization only
		/// </summary>
		public SAPRepositoryMetadata()
		{
		}

		/// <summary>
		/// Gets list of SerializableRepositoryMetadata objects
		/// </summary>
		[DataMember]
		[XmlElement]
		public List<SerializableRepositoryMetadata> RepositoryMetadataList
		{
			get
			{
				return _repositoryMetadataList ??
					   (_repositoryMetadataList =
						new List<SerializableRepositoryMetadata>());
			}
			set
			{
				_repositoryMetadataList = value;
			}
		}
	}

	/// <summary>
	/// Ketaps list of SerializableExtractionMetadata
	/// </summary>
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	[Serializable]
	public sealed class SAPQueryMetaData : IServerActionResponse
	{
		private List<SerializableExtractionMetadata> _extractionMetadataList;

		/// <summary>
		/// Initializes a Repository from ExtractionMetadataList object
		/// </summary>
		/// <param name="extractionMetadataList">ExtractionMetadataList object received from the server</param>
		public SAPQueryMetaData(ExtractionMetadataList extractionMetadataList)
		{
			ExtractionMetadataList.AddRange(extractionMetadataList.Select(x => new SerializableExtractionMetadata(x)));
		}

		/// <summary>
		/// Gets/Sets list of SerializableExtractionMetadata objects
		/// </summary>
		[DataMember]
		[XmlElement]
		public List<SerializableExtractionMetadata> ExtractionMetadataList
		{
			get
			{
				return _extractionMetadataList ??
					   (_extractionMetadataList =
						new List<SerializableExtractionMetadata>());
			}
			set
			{
				_extractionMetadataList = value;
			}
		}

		/// <summary>
		/// BaseURL of a query
		/// </summary>
		[DataMember]
		[XmlAttribute]
		public string BaseURL { get; set; }
	}

	/// <summary>
	/// Contains all necessary information about a single table/pseudo-table in SAP (because all information must be Serializable)
	/// </summary>
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	[Serializable]
	public class SerializableExtractionMetadata
	{
		//Name of the column
		[DataMember]
		private readonly string name;

		//Type of the column in ABAP language
		[DataMember]
		private readonly string abapType;

		//Type of the column in .NET language
		[DataMember]
		private readonly string dotNetType;

		//No of characters in the column
		[DataMember]
		private readonly uint charLength;

		//Description of a column, if present
		[DataMember]
		private readonly string description;

		/// <summary>
		/// Initializes a SerializableExtractionMetadata from ExtractionMetadata object
		/// </summary>
		/// <param name="x">ExtractionMetadata object received from the server</param>
		public SerializableExtractionMetadata(ExtractionMetadata x)
		{
			name = x.Name;
			abapType = x.AbapType;
			dotNetType = x.DotNetType;
			charLength = x.CharLength;
			try
			{
				description = x.Description;
			}
			catch
			{
				description = string.Empty;
			}
		}

		/// <summary>
		/// Name of the column
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// Type of the column in ABAP language
		/// </summary>
		public string AbapType
		{
			get
			{
				return abapType;
			}
		}

		/// <summary>
		/// Type of the column in .NET language
		/// </summary>
		public string DotNetType
		{
			get
			{
				return dotNetType;
			}
		}

		/// <summary>
		/// Description of a column, if present
		/// </summary>
		public string Description
		{
			get
			{
				return description;
			}
		}

		/// <summary>
		/// No of characters in the column
		/// </summary>
		public uint CharLength
		{
			get
			{
				return charLength;
			}
		}
	}

	/// <summary>
	/// Contains all necessary information about a single repository (because all information must be Serializable)
	/// </summary>
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	[Serializable]
	public class SerializableRepositoryMetadata
	{
		[DataMember]
		private readonly string name;
		[DataMember]
		private readonly ExtractionType type;
		[DataMember]
		private readonly string created;
		[DataMember]
		private readonly string lastChange;
		[DataMember]
		private readonly string lastRun;

		public string Name
		{
			get
			{
				return name;
			}
		}

		public ExtractionType Type
		{
			get
			{
				return type;
			}
		}

		public string Created
		{
			get
			{
				return created;
			}
		}

		public string LastChange
		{
			get
			{
				return lastChange;
			}
		}

		public string LastRun
		{
			get
			{
				return lastRun;
			}
		}

		/// <summary>
		/// Initializes SerializableRepositoryMetadata from RepositoryMetadata object
		/// </summary>
		/// <param name="x">RepositoryMetadata object received from the server</param>
		public SerializableRepositoryMetadata(RepositoryMetadata x)
		{
			name = x.Name;
			type = x.Type;
			created = x.Created;
			lastChange = x.LastChange;
			lastRun = x.LastRun;
		}
	}
}
