/*
 * Serializable record that pairs a description and a Guid id with the UIElement it refers to.
 * ToString returns the description for display.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace BoardUtilities
{
    [Serializable]
    public class PrintElement
    {
        private String m_description;
        private UIElement m_element;
        private Guid m_id;
        /// <summary>
        /// Description and Element are hidden from designer serialization, and only ID stays
        /// visible to it.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String Description
        {
            get { return m_description; }
            set { m_description = value; }
        }
        [System.Runtime.Serialization.DataMember()]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UIElement Element
        {
            get { return m_element; }
            set { m_element = value; }
        }
        [System.Runtime.Serialization.DataMember()]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Guid ID
        {
            get { return m_id; }
            set { m_id = value; }
        }
        public PrintElement() { }
        /// <summary>
        /// Keeps a reference to the element that was passed in, not a copy.
        /// </summary>
        public PrintElement(String description, UIElement element, Guid id)
        {
            m_description = description;
            m_element = element;
            m_id = id;
        }
        /// <summary>
        /// Returns null when the instance was constructed without a description.
        /// </summary>
        public override string ToString()
        {
            return m_description;
        }
    }
}
