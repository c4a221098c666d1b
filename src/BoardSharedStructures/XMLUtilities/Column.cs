/*
 * Carries one cell of a data row for XML serialization: type, name and entity are written as
 * attributes, while the untyped value is written as a child element.
 */
using System.Xml.Serialization;
using BoardSharedStructures;

namespace BoardUtilities
{
    [XmlRoot(Namespace = "http://vendor.example/Schemas/", ElementName = "Column")]
    [XmlType("Column", Namespace = "http://vendor.example/Schemas/")]
    public class Column
    {
        #region Private Fields

        private LTVGenum m_ColumnType;
        private object m_Value;
        private string m_Name;
        private string m_entity;

        #endregion Private Fields

        #region Public Properties

        [XmlAttribute]
        public LTVGenum ColumnType
        {
            get { return m_ColumnType; }
            set { m_ColumnType = value; }
        }

        /// <summary>
        /// Typed as object, so the serialized element depends on the runtime type of whatever value
        /// is stored.
        /// </summary>
        public object Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        [XmlAttribute]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }


        [XmlAttribute]
        public string Entity
        {
            get { return m_entity; }
            set { m_entity = value; }
        }



        #endregion Public Properties
    }
}
