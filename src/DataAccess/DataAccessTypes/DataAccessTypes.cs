/*
 * Holds the serializable description of one column: the block it comes from, the entity and
 * element it shows, its heading, two column numbers and two enum-typed classifications. Through
 * ISpreadAttribute it reports its position as SpreadCol. Through ISpreadAttributeWithType it
 * reports whether LTVGtype is Value. LayoutEntityByPage.Create accepts an ISpreadAttribute and
 * reads EntityIdx, ElementIdx and ElementDescription from it.
 */
using System;
using System.Runtime.Serialization;
using BoardUtilities;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    /// <summary>
    /// Every property is marked XmlAttribute, so XmlSerializer writes a column as one element
    /// carrying attributes. DataMember also places each property in the data contract.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public class SpreadColAttribute : ISpreadAttributeWithType, ISpreadAttribute
    {
        Guid m_BlockID;
        [DataMemberAttribute]
        [XmlAttribute]
        public Guid BlockID
        {
            get { return m_BlockID; }
            set { m_BlockID = value; }
        }

        short m_BlockPosition;
        [DataMemberAttribute]
        [XmlAttribute]
        public short BlockPosition
        {
            get { return m_BlockPosition; }
            set { m_BlockPosition = value; }
        }

        short m_BlockDDv;
        [DataMemberAttribute]
        [XmlAttribute]
        public short BlockDDv
        {
            get { return m_BlockDDv; }
            set { m_BlockDDv = value; }
        }

        string m_ColHeading;
        [DataMemberAttribute]
        [XmlAttribute]
        public string ColHeading
        {
            get { return m_ColHeading; }
            set { m_ColHeading = value; }
        }

        int m_EntityIdx;
        [DataMemberAttribute]
        [XmlAttribute]
        public int EntityIdx
        {
            get { return m_EntityIdx; }
            set { m_EntityIdx = value; }
        }

        short m_EntityDDe;
        [DataMemberAttribute]
        [XmlAttribute]
        public short EntityDDe
        {
            get { return m_EntityDDe; }
            set { m_EntityDDe = value; }
        }

        int m_ElementIdx;
        [DataMemberAttribute]
        [XmlAttribute]
        public int ElementIdx
        {
            get { return m_ElementIdx; }
            set { m_ElementIdx = value; }
        }

        string m_ElementDescription;
        [DataMemberAttribute]
        [XmlAttribute]
        public string ElementDescription
        {
            get { return m_ElementDescription; }
            set { m_ElementDescription = value; }
        }

        short m_EntityOrdinalPosition;
        [DataMemberAttribute]
        [XmlAttribute]
        public short EntityOrdinalPosition
        {
            get { return m_EntityOrdinalPosition; }
            set { m_EntityOrdinalPosition = value; }
        }

        /// <summary>
        /// Stored as an int and cast in both directions, so the property accepts and returns any
        /// integer, even one that matches no LTVGenum member. m_ColumnType works the same way with
        /// ColumnTypeEnum.
        /// </summary>
        int m_LTVGtype;
        [DataMemberAttribute]
        [XmlAttribute]
        public LTVGenum LTVGtype
        {
            get { return (LTVGenum)m_LTVGtype; }
            set { m_LTVGtype = (int)value; }
        }

        int m_SpreadCol;
        [DataMemberAttribute]
        [XmlAttribute]
        public int SpreadCol
        {
            get { return m_SpreadCol; }
            set { m_SpreadCol = value; }
        }

        int m_ColInValues;
        [DataMemberAttribute]
        [XmlAttribute]
        public int ColInValues
        {
            get { return m_ColInValues; }
            set { m_ColInValues = value; }
        }

        int m_ColumnType;
        [DataMemberAttribute]
        [XmlAttribute]
        public ColumnTypeEnum ColumnType
        {
            get { return (ColumnTypeEnum)m_ColumnType; }
            set { m_ColumnType = (int)value; }
        }

        #region ISpreadAttribute Members

        /// <summary>
        /// The position reported through ISpreadAttribute is SpreadCol, not ColInValues.
        /// </summary>
        public int GetPosition()
        {
            return SpreadCol;
        }

        #endregion

        #region ISpreadAttributeWithType Members

        /// <summary>
        /// True only for LTVGenum.Value; every other stored integer, defined or not, gives false.
        /// </summary>
        public bool IsValue()
        {
            return LTVGtype == LTVGenum.Value;
        }

        #endregion
    }

}
