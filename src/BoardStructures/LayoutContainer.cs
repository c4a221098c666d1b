/*
 * Carries a layout status together with a reason text. Level and Message are public read-write
 * aliases of Status and Reason over the same fields, so writing Message changes what Reason
 * returns. Status and Reason have private setters, so outside code changes those values only
 * through the aliases or the constructors. The parameterless and status-only constructors set the
 * reason to an empty string, while the two-argument one stores the given reason as it is, null
 * included.
 */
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
        string m_reason;
        LayoutStatus m_status;

        public LayoutContainer()
        {
            m_reason = string.Empty;
        }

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
        public string Reason { get { return m_reason; } private set { m_reason = value; } }

        [DataMember]
        public LayoutStatus Status { get { return m_status; } private set { m_status = value; } }

        public LayoutStatus Level { get { return m_status; } set { m_status = value; } }

        public string Message { get { return m_reason; } set { m_reason = value; } }
    }
}
