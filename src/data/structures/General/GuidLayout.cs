/*
 * Pairs a Layout with an integer ID for serialization. Both are data contract members, and
 * XmlSerializer writes ID as an attribute. The parameterless constructor leaves Layout null and ID
 * 0 until the setters fill them.
 */
using System;

namespace BoardSharedStructures
{
    [Serializable]
    [System.Xml.Serialization.XmlRoot(Namespace = @"http://vendor.example/Schemas/")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace = @"http://vendor.example/Schemas/")]
    public class GuidLayout
	{
        private Layout m_layout;

        public GuidLayout()
        {
        }

        public GuidLayout(Layout layout, int id)
		{
			Layout = layout;
            // Writes the backing field directly, bypassing the ID setter.
            m_ID = id;
		}

        [System.Runtime.Serialization.DataMemberAttribute]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public Layout Layout
		{
			set { m_layout = value; }
			get { return m_layout; }
		}

        private int m_ID;
        [System.Xml.Serialization.XmlAttribute]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        [System.Runtime.Serialization.DataMemberAttribute]
        public int ID
        {
            set { m_ID = value; }
            get { return m_ID; }
        }
	}
}
