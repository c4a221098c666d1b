/*
 * A plain index, code and description triple of an entity, marked for binary, data contract and
 * XML serialization under the shared data contract namespace.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    /// <summary>
    /// An element of an entity: its index, code and description.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = BoardDataContractNamespace.CS)]
    [XmlRoot(Namespace = BoardDataContractNamespace.CS)]
    public class Element
    {
        /// <summary>
        /// Each property only reads and writes its backing field, and [DataMember] puts all three
        /// into the data contract.
        /// </summary>
        private int m_Idx;
        [DataMember] public int Idx { get { return m_Idx; } set { m_Idx = value; } }

        private string m_Code;
        [DataMember] public string Code { get { return m_Code; } set { m_Code = value; } }

        private string m_Description;
        [DataMember] public string Description { get { return m_Description; } set { m_Description = value; } }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create the object before it sets
        /// the properties.
        /// </summary>
        public Element()
        {
        }

        public Element(int idx, string code, string description)
        {
            m_Idx = idx;
            m_Code = code;
            m_Description = description;
        }
    }
}
