/*
 * BigQuery implementation of the connector query. It stores the connection, statement, usage flag
 * and timestamps as plain properties and reports GoogleBigQuery as its adapter type.
 * StatementForDataReader rewrites Statement in place, so the removed LIMIT clause is gone for any
 * later reader of it.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using BoardUtilities.Globalization;

namespace BoardSharedStructures.GoogleBigQuery
{
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [KnownType(typeof(BoardConnectorQuery))]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [System.Serializable]
    public sealed class GoogleBigQueryQuery : BoardConnectorQuery
    {
        [XmlAttribute]
        [DataMember]
        public override BoardConnectorConnection Connection { get; set; }

        [XmlAttribute]
        [DataMember]
        public override string Statement { get; set; }

        public override bool IsValid
        {
            get
            {
                // Valid only with a connection, a non-empty Id and a statement containing some
                // non-whitespace text; an all-blank statement fails.
                return Connection != null && Id != Guid.Empty && !String.IsNullOrWhiteSpace(Statement);
            }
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

        public GoogleBigQueryQuery(BoardConnectorConnection connction, string name, string statement)
        {
            this.Connection = connction;
            this.Name = name;
            this.Statement = statement;
        }

        public override BoardSharedStructures.BoardConnectorExtractionType GetAdapterType()
        {
            return BoardConnectorExtractionType.GoogleBigQuery;
        }

        public override void StatementForDataReader()
        {
            if (Statement == null)
                return;

            // Cuts from the last " LIMIT" to the end, e.g. "SELECT a FROM t LIMIT 10" becomes
            // "SELECT a FROM t". The match is case-sensitive, and a match at index 0 is left in
            // place.
            int indOfLimit = Statement.LastIndexOf(" LIMIT");
            if (indOfLimit > 0)
                Statement = Statement.Substring(0, indOfLimit);
        }
    }
}
