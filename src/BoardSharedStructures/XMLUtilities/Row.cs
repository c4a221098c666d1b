/*
 * Holds one data row for XML serialization, with its type written as an attribute and its cells as
 * a list of Column elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using BoardSharedStructures;

namespace BoardUtilities
{
    [XmlRoot(Namespace = "http://vendor.example/Schemas/", ElementName = "Row")]
    [XmlType("Row", Namespace = "http://vendor.example/Schemas/")]
    public class Row
    {
        #region Private Fields

        private LTVGenum m_RowType;
        private List<Column> m_Columns;

        #endregion Private Fields

        #region Public Properties

        [XmlAttribute]
        public LTVGenum RowType
        {
            get { return m_RowType; }
            set { m_RowType = value; }
        }

        public List<Column> Columns
        {
            // Creates the list on first read, so callers can Add without a null check, even after
            // null was assigned through the setter.
            get
            {
                if (m_Columns == null)
                {
                    m_Columns = new List<Column>();
                }
                return m_Columns;
            }

            set { m_Columns = value; }
        }

        #endregion Public Properties
    }
}
