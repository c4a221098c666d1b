using System.Xml.Serialization;
using System;
using BoardUtilities.Globalization;
using BoardSharedStructures;
using System.Runtime.Serialization;

namespace BoardSharedStructures.Odata
{
    /// <summary>
    /// Contains data and methods for odata query.
    /// </summary>
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [KnownType(typeof(BoardConnectorQuery))]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [System.Serializable]
    public sealed class ODataQuery : BoardConnectorQuery
    {
        /// <summary>
        /// Gets and sets the connection.
        /// </summary>
        /// <value>The connection.</value>
        [XmlAttribute]
        [DataMember]
        public override BoardConnectorConnection Connection { get; set; }

        /// <summary>
        /// Gets and sets the SQL statement.
        /// </summary>
        /// <value>The SQL statement.</value>
        [XmlAttribute]
        [DataMember]
        public override string Statement { get; set; }

        /// <summary>
        /// Checks only Id, so a query with a null connection or an empty statement still counts as
        /// valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return Id != Guid.Empty;
            }
        }

        /// <summary>
        /// Gets or Sets the status.
        /// </summary>
        /// <value>the Status.</value>
        [XmlAttribute]
        [DataMember]
        public override bool IsUsed { get; set; }

        /// <summary>
        /// Gets or sets the Creation date.
        /// </summary>
        /// <value>The Creation date.</value>
        [XmlAttribute]
        [DataMember]
        public override string Created { get; set; }

        /// <summary>
        /// Gets or sets the date of the last change.
        /// </summary>
        /// <value>the date of the last change.</value>
        [XmlAttribute]
        [DataMember]
        public override string LastChange { get; set; }

        /// <summary>
        /// Gets or sets the date of the last execution.
        /// </summary>
        /// <value>The date of the last execution.</value>
        [XmlAttribute]
        [DataMember]
        public override string LastRun { get; set; }



        /// <summary>
        /// Initializes a new instance of the <see cref="ODataQuery" /> class.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="name">The query's name.</param>
        /// <param name="statement">The SQL statement.</param>
        public ODataQuery(BoardConnectorConnection connection, string name, string statement)
        {
            Connection = connection;
            Name = name;
            Statement = statement;
        }

        /// <summary>
        /// Gets the type of the adapter.
        /// </summary>
        /// <returns>The type of the adapter.</returns>
        public override BoardSharedStructures.BoardConnectorExtractionType GetAdapterType()
        {
            return BoardConnectorExtractionType.OData;
        }

        /// <summary>
        /// Removes the $top option. Example: "Orders?$top=10&amp;$skip=5" becomes "Orders?$skip=5",
        /// and "Orders?$skip=5&amp;$top=10" also becomes "Orders?$skip=5".
        /// </summary>
        public override void StatementForDataReader()
        {
            if (Statement == null)
                return;

            int indOfLimit = Statement.LastIndexOf("$top=");
            // Only the last "$top=" is handled, and a match at index 0 is not removed.
            if (indOfLimit > 0)
            {
                int indOfNext = Statement.IndexOf('&', indOfLimit);
                // Removes the option together with its trailing '&', so the following options stay
                // in place.
                if (indOfNext >= 0)
                    Statement = Statement.Remove(indOfLimit, indOfNext - indOfLimit + 1);
                else
                    Statement = Statement.Substring(0, indOfLimit).TrimEnd('&', '?');
            }
        }
    }
}
