/*
 * XML-serializable tree of named row sets. Each RowSet carries Name and Entiy as XML attributes, a
 * list of child RowSets and a list of Rows. A string indexer and Contains look up direct children
 * by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BoardUtilities
{
    [XmlType("RowSet", Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(ElementName = "RowSet", Namespace = "http://jalmenia.com/Schemas/")]
    public class RowSet
    {
        private String m_Name;
        [XmlAttribute]
        public String Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        private String m_entity;
        [XmlAttribute]
        public String Entiy
        {
            get { return m_entity; }
            set { m_entity = value; }
        }
        private List<RowSet> m_RowSets;
        public List<RowSet> RowSets
        {
            // The list is created lazily, so callers can add children without a null check.
            // Reading the property on an empty instance allocates the list.
            get
            {
                if (this.m_RowSets == null)
                {
                    m_RowSets = new List<RowSet>();
                }
                return m_RowSets;
            }
            set { m_RowSets = value; }
        }
        private List<Row> m_rows;
        public List<Row> Rows
        {
            get
            {
                if (this.m_rows == null)
                {
                    m_rows = new List<Row>();
                }
                return m_rows;
            }
            set { m_rows = value; }
        }

        /// <summary>
        /// Searches direct children only, not grandchildren. Returns the first child whose Name
        /// equals key, or null when none matches.
        /// </summary>
        public RowSet this[String key]
        {
            get
            {
                return this.RowSets.FirstOrDefault(rowset=>rowset.Name ==key);
            }
        }

        /// <summary>
        /// True when at least one direct child has this name. The list allows duplicate names, and
        /// any number of them still gives true.
        /// </summary>
        public Boolean Contains(String name)
        {
            return this.RowSets.FirstOrDefault(rowset => rowset.Name == name) == null ? false : true;
        }
    }
}
