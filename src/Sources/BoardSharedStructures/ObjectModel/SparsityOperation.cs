/*
 * Holds a sparsity name together with a new maximum item number and a new SparseModeEnum mode. All
 * three are written as XML attributes and as data-contract members. The properties only store and
 * return their fields. The three-argument constructor sets all of them through the properties
 * without validation, so a null name or a negative count is kept as given.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardUtilities;

namespace BoardSharedStructures
{
    [Serializable()]
    [XmlRootAttribute(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class SparsityOperation
    {
        private string m_sparsityName;
        private int m_newMaxItemNumber;
        private SparseModeEnum m_newSparsityType;

        [DataMember()]
        [XmlAttribute]
        public string SparsityName
        {
            get { return m_sparsityName; }
            set { m_sparsityName = value; }
        }

        /// <summary>
        /// This is a plain int with no bound check, so zero and negative values are stored
        /// unchanged.
        /// </summary>
        [XmlAttribute]
        [DataMember()]
        public int NewMaxItemNumber
        {
            get { return m_newMaxItemNumber; }
            set { m_newMaxItemNumber = value; }
        }

        [DataMember()]
        [XmlAttribute()]
        public SparseModeEnum NewSparsityType
        {
            get { return m_newSparsityType; }
            set { m_newSparsityType = value; }
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. It leaves the name null, the count
        /// zero and the mode at the enum's zero value.
        /// </summary>
        public SparsityOperation()
        {
        }

        public SparsityOperation(string sparsityName, int newMaxItemNumber, SparseModeEnum newSparsityType)
        {
            SparsityName = sparsityName;
            NewMaxItemNumber = newMaxItemNumber;
            NewSparsityType = newSparsityType;
        }
    }
}
