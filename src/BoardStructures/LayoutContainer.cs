using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardUtilities;

namespace BoardSharedStructures
{
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Schemas/")]
    [XmlRoot(Namespace = "http://vendor.example/Schemas/")]
    public class LayoutContainer
    {
        readonly string m_reason;
        readonly LayoutStatus m_status;

        public LayoutContainer(LayoutStatus status, string reason)
        {
            m_reason = reason;
            m_status = status;
        }

        public LayoutContainer(LayoutStatus status)
        {
            m_reason = string.Empty;
            m_status = status;
        }

        [XmlAttribute]
        [DataMember]
        public string Reason { get { return m_reason; } }

        [DataMember]
        public LayoutStatus Status { get { return m_status; } }
    }
}
