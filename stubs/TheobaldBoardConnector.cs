// Stands in for BoardApiContract, the WCF service contract of the Theobald Software "Board Connector" (SAP extraction
// server), shipped as a binary with that product and served by no registry. The contract and its data contracts with
// the members SAPUtils (src/SharePoint/Shared/SAPUtils.cs) calls; the server itself is outside and is reached over
// net.tcp through ChannelFactory<IBoardApi>.
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace BoardApiContract
{
    [ServiceContract]
    public interface IBoardApi
    {
        [OperationContract]
        RepositoryMetadataList GetRepositoryMetadata();

        [OperationContract]
        ExtractionMetadataList GetExtractionMetadata(string query);

        [OperationContract]
        bool IsHttpsEnabled();

        [OperationContract]
        int GetHttpsPort();

        [OperationContract]
        int GetHttpPort();
    }

    /// <summary>Kind of an extraction defined on the server.</summary>
    [DataContract]
    public enum ExtractionType
    {
    }

    /// <summary>An extraction defined on the server.</summary>
    [DataContract]
    public class RepositoryMetadata
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ExtractionType Type { get; set; }

        [DataMember]
        public string Created { get; set; }

        [DataMember]
        public string LastChange { get; set; }

        [DataMember]
        public string LastRun { get; set; }
    }

    [CollectionDataContract]
    public class RepositoryMetadataList : List<RepositoryMetadata>
    {
    }

    /// <summary>A column of an extraction's result.</summary>
    [DataContract]
    public class ExtractionMetadata
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string AbapType { get; set; }

        [DataMember]
        public string DotNetType { get; set; }

        [DataMember]
        public uint CharLength { get; set; }

        [DataMember]
        public string Description { get; set; }
    }

    [CollectionDataContract]
    public class ExtractionMetadataList : List<ExtractionMetadata>
    {
    }
}
