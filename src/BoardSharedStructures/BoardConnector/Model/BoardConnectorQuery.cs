/*
 * Abstract base for a saved connector query. Subclasses supply the connection, statement, validity
 * test, usage flag and the three timestamp strings. The base gives each instance a fresh Guid at
 * construction and derives a tooltip and an adapter name from those overrides. ToolTip and
 * AdapterName are both computed on each read, so they reflect the subclass's current values.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using BoardUtilities.Globalization;

namespace BoardSharedStructures
{
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [System.Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public abstract class BoardConnectorQuery
    {
        [XmlAttribute]
        [DataMember]
        public string Name { get; set; }

        [XmlAttribute]
        [DataMember]
        public System.Guid Id { get; private set; }

        [XmlAttribute]
        [DataMember]
        public abstract BoardConnectorConnection Connection { get; set; }

        [XmlAttribute]
        [DataMember]
        public abstract string Statement { get; set; }

        [XmlAttribute]
        [DataMember]
        public abstract bool IsValid { get;  }

        [XmlAttribute]
        [DataMember]
        public abstract bool IsUsed { get; set; }

        [XmlAttribute]
        [DataMember]
        public abstract string Created { get; set; }

        [XmlAttribute]
        [DataMember]
        public abstract string LastChange { get; set; }

        [XmlAttribute]
        [DataMember]
        public abstract string LastRun { get; set; }

        public string ToolTip
        {
            get
            {
                // Builds three lines, passing each label through Localize.Me before formatting. A
                // null timestamp formats as empty text, so a new query shows bare labels.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format(BoardUtilities.Globalization.Localize.Me("Created: {0}"), Created));
                sb.AppendLine(string.Format(BoardUtilities.Globalization.Localize.Me("Last change: {0}"), LastChange));
                sb.AppendLine(string.Format(BoardUtilities.Globalization.Localize.Me("Last run: {0}"), LastRun));
                return sb.ToString();
            }
        }

        public abstract BoardConnectorExtractionType GetAdapterType();

        public abstract void StatementForDataReader();

        protected BoardConnectorQuery()
        {
            // Each instance gets a new Id here. Id has a private setter, so subclasses cannot
            // replace it.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// This is the enum name of GetAdapterType, e.g. "GoogleBigQuery" for a BigQuery query.
        /// </summary>
        public string AdapterName { get { return GetAdapterType().ToString(); } }
    }
}
