/*
 * Holds the result of an action as an object paired with a message string. It is marked for
 * binary, XML and data-contract serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class CellResponse : IServerActionResponse, IResponse
    {
        /// <summary>
        /// This field is typed as object, so data-contract serialization succeeds only for runtime
        /// types the serializer knows.
        /// </summary>
        private object m_objectResponse;
        private string m_messageResponse;

        /// <summary>
        /// Gets/sets the object returned by the action
        /// </summary>
        [DataMember]
        public object ObjectResponse
        {
            get { return m_objectResponse; }
            set { m_objectResponse = value; }
        }

        /// <summary>
        /// Gets/sets the message returned by the action
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string MessageResponse
        {
            // Serialized as an XML attribute, while ObjectResponse becomes a child element.
            get { return m_messageResponse; }
            set { m_messageResponse = value; }
        }

        /// <summary>
        /// Both members stay null, and XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public CellResponse() {}

        public CellResponse(object objectResponse, string messageResponse)
        {
            this.ObjectResponse = objectResponse;
            this.MessageResponse = messageResponse;
        }
    }
}
