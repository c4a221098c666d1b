/*
 * Serializable pair of a description and a Guid id. ToString returns the description, so any
 * control that displays items through ToString shows that text.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace BoardUtilities
{
    [Serializable]
    public class PagerListItem
    {
        private String m_description;
        private Guid m_id;
        /// <summary>
        /// Description is a DataMember but is hidden from designer serialization. Only ID is
        /// designer-visible.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String Description
        {
            get { return m_description; }
            set { m_description = value; }
        }
        [System.Runtime.Serialization.DataMember()]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Guid ID
        {
            get { return m_id; }
            set { m_id = value; }
        }
        public PagerListItem() { }
        public PagerListItem(String description, Guid id)
        {
            m_description = description;
            m_id = id;
        }
        /// <summary>
        /// Returns null when the description was never set, as after the parameterless constructor.
        /// </summary>
        public override string ToString()
        {
            return m_description;
        }
    }
}
