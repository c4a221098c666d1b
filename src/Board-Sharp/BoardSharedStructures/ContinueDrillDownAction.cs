/*
 * Drill-down action that names an entity, an optional layout, and position and size values, made
 * serializable for XML, data contracts and the designer. The full Layout is kept out of XML.
 * Setting it copies its CoreLayout into OptionalCoreLayoutForSilverlight, which is the member that
 * actually gets serialized. Column widths live in a GuidDoubleHashtable, which is also kept out of
 * XML and reaches serializers through ColumnWidthsForSilverlight. That property converts to or
 * from a generic table on every access.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardUtilities;
using System.Windows;
using System.ComponentModel;
using BoardSharedStructures.Json;

namespace BoardSharedStructures
{
	/// <summary>
	/// Class specifying the need to drill into a link to a block with a concrete layout specified.
	/// </summary>
	[Serializable]
    [XmlRoot("ContinueDrillDownAction", Namespace = @"http://jalmenia.com/Schemas/")]
    [System.Runtime.Serialization.DataContract(Namespace = @"http://jalmenia.com/Schemas/")]
    public class ContinueDrillDownAction : AbstractDrillDownAction
	{
        public ContinueDrillDownAction() : base()
        {
        }
        
        /// <summary>
        /// Only the entity and the layout are set here; all position and size fields stay at zero
        /// until their properties are assigned.
        /// </summary>
        public ContinueDrillDownAction(int entity, Layout optionalLayout)
		{
            OptionalLayout = optionalLayout;
			m_Entity=entity;
		}

        private int m_Entity;

        private double m_Width, m_Height, m_Top, m_Left;
        private double m_RelativeTop, m_RelativeLeft;

        private Layout m_OptionalLayout;

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Layout OptionalLayout
        {
            get { return m_OptionalLayout; }
            set
            {
                m_OptionalLayout = value;
                // Cleared first, so a null layout, or one without a CoreLayout, drops any core
                // layout copied earlier. The copy runs one way: assigning
                // OptionalCoreLayoutForSilverlight directly leaves OptionalLayout unchanged.
                OptionalCoreLayoutForSilverlight = null;
                if (m_OptionalLayout != null && m_OptionalLayout.CoreLayout != null)
                    OptionalCoreLayoutForSilverlight = m_OptionalLayout.CoreLayout;
            }
        }

        [DataMember]
        [XmlElement]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [JsonServerIgnore]
        public CoreLayout OptionalCoreLayoutForSilverlight { get; set; }

        /// <summary>
        /// Although marked obsolete, Left still carries DataMember and XmlElement, so it keeps
        /// serializing beside RelativeLeft; the same holds for Top.
        /// </summary>
        [Obsolete("Please use RelativeLeft.")]
        [DefaultValue(0)]
        [DataMember]
        [XmlElement]
        [JsonServerIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public double Left { get { return m_Left; } set { m_Left = value; } }

        [DefaultValue(0)]
        [DataMember]
        [XmlElement]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public double RelativeLeft { get { return m_RelativeLeft; } set { m_RelativeLeft = value; } }

        [DefaultValue(0)]
        [DataMember]
        [XmlElement]
        [JsonServerIgnore]
        [Obsolete("Please use RelativeTop.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public double Top { get { return m_Top; } set { m_Top = value; } }

        [DefaultValue(0)]
        [DataMember]
        [XmlElement]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public double RelativeTop { get { return m_RelativeTop; } set { m_RelativeTop = value; } }

        [DefaultValue(0)]
        [DataMember]
        [XmlElement]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public double Height { get { return m_Height; } set { m_Height = value; } }

        [DefaultValue(0)]
        [DataMember]
        [XmlElement]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public double Width { get { return m_Width; } set { m_Width = value; } }

        [DataMember]
        [XmlElement]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int Entity { get { return m_Entity; } set { m_Entity = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlIgnore]
        [JsonServerSerialize]
        public GuidDoubleHashtable ColumnsWidths
        {
            // Created lazily, so the getter never returns null. Assigning null just makes the next
            // read create a fresh empty table.
            get { return m_ColumnsWidths ?? (m_ColumnsWidths = new GuidDoubleHashtable()); }
            set { m_ColumnsWidths = value; }
        }

        [DataMember]
        [XmlElement]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [JsonServerIgnore]
        public GenericSerializableHashtable<Guid, double> ColumnWidthsForSilverlight
        {
            get
            {
                // A new table is built on every read, so entries added to the returned table are
                // not written back into ColumnsWidths.
                var genHash = new GenericSerializableHashtable<Guid, double>();
                Guid idx;

                // Keys are read as strings and parsed back to Guid for the lookup. Any key that
                // fails to parse or to look up is skipped by the empty catch.
                foreach (string key in ColumnsWidths.Keys)
                {
                    try
                    {
                        idx = new Guid(key);
                        genHash.Add(idx, ColumnsWidths[idx]);
                    }
                    catch
                    {}
                }
                return genHash;
            }
            set
            {
                // The whole table is replaced, so a null value leaves an empty table rather than
                // null.
                ColumnsWidths = new GuidDoubleHashtable();
                if (value != null)
                {
                    foreach (Guid columnId in value.Keys)
                    {
                        ColumnsWidths.Add(columnId, value[columnId]);
                    }
                }
            }
        }
        
        private GuidDoubleHashtable m_ColumnsWidths;
	}
}
