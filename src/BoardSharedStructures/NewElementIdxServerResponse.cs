/*
 * Carries a server reply holding one integer index, written as an XML attribute and a data
 * contract member. Its setter stores the value, then raises the inherited change notification
 * named NewElementIdx.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace BoardSharedStructures {
    [Serializable]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public class NewElementIdxServerResponse : ServerResponse
    {
        private int m_NewElementIdx;
        [XmlAttribute]
        [DataMember]
        public int NewElementIdx
        {
            get { return this.m_NewElementIdx; }
            set
            {
                this.m_NewElementIdx = value;
                this.NotifyPropertyChanged("NewElementIdx");
            }
        }

        /// <summary>
        /// Kept public and parameterless so XmlSerializer can construct it.
        /// </summary>
        public NewElementIdxServerResponse() 
        {
        }
    }
}
