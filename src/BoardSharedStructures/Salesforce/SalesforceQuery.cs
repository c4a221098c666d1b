using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace BoardSharedStructures.Salesforce
{
    /// <summary>
    /// Query for salesforce 
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [KnownType(typeof(BoardConnectorQuery))]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    public sealed class SalesforceQuery : BoardConnectorQuery
    {
        [XmlAttribute]
        [DataMember]
        public override BoardConnectorConnection Connection { get; set; }

        [DataMember]
        [XmlAttribute]
        public override string Statement { get; set; }

        /// <summary>
        /// simple flag used by web service to identify if the query object is valid or not
        /// query object is valid if and only if (iff) this.Connection is not null and this.Id is not an empty guid
        /// </summary>
        public override bool IsValid
        {
            // Statement must also hold non-whitespace text, so a statement of "   " makes the
            // query invalid even with a connection and a non-empty Id.
            get { return this.Connection != null && this.Id != System.Guid.Empty
                && !string.IsNullOrWhiteSpace(this.Statement); }
        }

        /// <summary>
        /// Boolean flag to say if the Query has been already used in any Task.
        /// This flag is used for a Salesforce purpose only.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public override bool IsUsed { get; set; }

        [DataMember]
        [XmlAttribute]
        public override string Created { get; set; }

        [XmlAttribute]
        [DataMember]
        public override string LastChange { get; set; }

        [XmlAttribute]
        [DataMember]
        public override string LastRun { get; set; }

        public SalesforceQuery(BoardConnectorConnection connction, string name, string statement)
        {
            this.Connection = connction;
            this.Name = name;
            this.Statement = statement;
        }

        public override BoardConnectorExtractionType GetAdapterType()
        {
            return BoardConnectorExtractionType.Salesforce;
        }

        /// <summary>
        /// Before launching the actual query, a soql query needs to be formatted so that no limit is given to the query result.
        /// The statement is cut at its last "LIMIT" keyword.
        /// </summary>
        public override void StatementForDataReader()
        {
            if (this.Statement != null)
            {
                // The string overload of LastIndexOf is case-sensitive and uses the current
                // culture, so "limit 10" is left untouched. The check limit > 0 also keeps a
                // statement that starts with LIMIT unchanged.
                int limit = this.Statement.LastIndexOf("LIMIT");
                if (limit > 0)
                {
                    // The statement is overwritten in place, and everything from the keyword
                    // onward is dropped, including any trailing clauses. For example, "SELECT Id
                    // FROM Account LIMIT 10" becomes "SELECT Id FROM Account " with a trailing
                    // space.
                    this.Statement = this.Statement.Substring(0, limit);
                }
            }
        }
    }
}
