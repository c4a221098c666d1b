using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace BoardSharedStructures.REST
{
    /// <summary>
    /// Query for REST 
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [KnownType(typeof(BoardConnectorQuery))]
    public sealed class RESTQuery : BoardConnectorQuery
    {
        [DataMember]
        [XmlElement]
        public override BoardConnectorConnection Connection { get; set; }

        [XmlAttribute]
        [DataMember]
        public override string Statement { get; set; }

        /// <summary>
        /// simple flag used by web service to identify if the query object is valid or not
        /// query object is valid if and only if (iff) this.Id is not an empty guid
        /// </summary>
        public override bool IsValid
        {
            // Validity depends on Id alone; Connection, Name and Statement are not checked, so a
            // query with a null statement still counts as valid.
            get { return this.Id != System.Guid.Empty; }
        }

        /// <summary>
        /// Boolean flag to say if the Query has been already used in any Task.
        /// This flag is used for a REST purpose only.
        /// </summary>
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
        /// Stores the arguments as given, with no null checks.
        /// </summary>
        public RESTQuery(BoardConnectorConnection connection, string name, string statement)
        {
            this.Connection = connection;
            this.Name = name;
            this.Statement = statement;
        }

        public override BoardConnectorExtractionType GetAdapterType()
        {
            // Always reports REST, whatever kind of connection the query holds.
            return BoardConnectorExtractionType.REST;
        }

        public override void StatementForDataReader()
        {
        }
    }
}
