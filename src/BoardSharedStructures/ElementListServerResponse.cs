/*
 * Carries a server reply holding a list of Element objects and an integer position, serializable
 * by the Serializable mechanism, WCF data contracts and XmlSerializer under one schema namespace.
 * Each setter stores its value, then calls the inherited NotifyPropertyChanged with the property's
 * name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace BoardSharedStructures {
    /// <summary>
    /// Response from the server for getting the list of elements. 
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public class ElementListServerResponse : ServerResponse
    {
        private List<Element> m_Elements;
        [DataMember]
        [XmlArray]
        public List<Element> Elements
        {
            get { return this.m_Elements; }
            set
            {
                this.m_Elements = value;
                // The name string must match the property exactly, or listeners watching Elements
                // miss the change.
                this.NotifyPropertyChanged("Elements");
            }
        }

        private int m_ArrayPosition;
        [DataMember]
        [XmlAttribute]
        public int ArrayPosition
        {
            get { return this.m_ArrayPosition; }
            set
            {
                this.m_ArrayPosition = value;
                this.NotifyPropertyChanged("ArrayPosition");
            }
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances before
        /// filling members.
        /// </summary>
        public ElementListServerResponse()
        {
        }

    }
}
