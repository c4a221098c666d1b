using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace BoardSharedStructures.Yahoo
{
    /// <summary>
    /// Query for Yahoo
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [KnownType(typeof(BoardConnectorQuery))]
    public sealed class YahooQuery : BoardConnectorQuery
    {
        [DataMember]
        [XmlAttribute]
        public override BoardConnectorConnection Connection { get; set; }

        [XmlAttribute]
        [DataMember]
        public override string Statement { get; set; }

        /// <summary>
        /// query object is valid if and only if (iff) this.Id is not an empty guid
        /// </summary>
        public override bool IsValid
        {
            get { return this.Id != System.Guid.Empty; }
        }

        [XmlAttribute]
        [DataMember]
        public override bool IsUsed { get; set; }

        [XmlAttribute]
        [DataMember]
        public override string Created { get; set; }

        [XmlAttribute]
        [DataMember]
        public override string LastChange { get; set; }

        [XmlAttribute]
        [DataMember]
        public override string LastRun { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public YahooQuery()
        {
        }

        /// <summary>
        /// IsUsed and the Created, LastChange and LastRun stamps keep their defaults here.
        /// </summary>
        public YahooQuery(BoardConnectorConnection connection, string name, string statement)
        {
            this.Connection = connection;
            this.Name = name;
            this.Statement = statement;
        }

        /// <summary>
        /// Returns the same value as YahooAdapter.AdapterType.
        /// </summary>
        public override BoardConnectorExtractionType GetAdapterType()
        {
            return BoardConnectorExtractionType.Yahoo;
        }

        /// <summary>
        /// Yahoo statements are REST-styled service calls, run as they are (as RESTQuery): nothing to cut.
        /// </summary>
        public override void StatementForDataReader()
        {
        }
    }
}
