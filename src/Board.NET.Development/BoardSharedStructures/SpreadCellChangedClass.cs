/*
 * Records a change to one spread cell: its Row and Col, the old and new values, and optional cube
 * and previous-year settings. The record travels through both data-contract and XML serialization.
 * Value gives XmlSerializer a string view of NewValue. The subclass adds a second coordinate pair,
 * RowWS and ColWS, and the serializers keep that subclass type where the base type is declared.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using BoardUtilities;
using System.ComponentModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// Without these KnownType and XmlInclude entries, serializing a SpreadCellChangedClassExcel
    /// through a member typed as this base class fails.
    /// </summary>
    [Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	[KnownType(typeof(SpreadCellChangedClassExcel))]
	[XmlInclude(typeof(SpreadCellChangedClassExcel))]
	public class SpreadCellChangedClass
    {
		[DataMember]
		[XmlAttribute()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public int Row { get; set; }

		[DataMember]
		[XmlAttribute()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public int Col { get; set; }

		[DataMember]
		[XmlElement()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue(null)]
		public object OldValue { get; set; }

		[DataMember]
		[XmlElement()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue(null)]
		public object NewValue { get; set; }

		/// <summary>
		/// No constructor sets this member, so it stays null until assigned. DefaultValue(null)
		/// lets XmlSerializer leave it out when it is null.
		/// </summary>
		[DataMember]
		[XmlElement()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue(null)]
		public GenericSerializableHashtableFast<int, int> EntitiesMembers { get; set; }

		/// <summary>
		/// Value has no DataMember, so only XmlSerializer writes it. The getter returns "" for a
		/// null NewValue and NewValue.ToString() otherwise, so an int 42 becomes "42". The setter
		/// stores that string, so after an XML round trip NewValue holds a string instead of the
		/// original type.
		/// </summary>
		[XmlAttribute()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		public string Value 
		{
			get 
			{
				object o = this.NewValue;
				if (o == null)
				{
					o = "";
				}
				return o.ToString();
			}
			set 
			{
				this.NewValue = value;
			}
		}

		[DataMember]
		[XmlAttribute()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue(null)]
		public string BasedOnCubeName { get; set; }
		
		/// <summary>
		/// XmlSerializer leaves out the attribute when the value is false, and a missing attribute
		/// reads back as false.
		/// </summary>
		[DataMember]
		[XmlAttribute()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue(false)]
		public bool BasedOnPreviousYear { get; set; }

		public SpreadCellChangedClass(int row, int col, object newValue, object oldValue)
		{
			this.Row = row;
			this.Col = col;
			this.OldValue = oldValue;
			this.NewValue = newValue;
        }

        /// <summary>
        /// Chains to the four-argument constructor, so Row, Col and both values are set before the
        /// cube name and flag.
        /// </summary>
        public SpreadCellChangedClass(int row, int col, object newValue, object oldValue, string basedOnCubeName, bool basedOnPreviousYear) : this(row, col, newValue, oldValue)
        {
            this.BasedOnCubeName = basedOnCubeName;
            this.BasedOnPreviousYear = basedOnPreviousYear;
        }

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to build instances while reading.
		/// </summary>
		public SpreadCellChangedClass()
        {
        }
	}

    [Serializable()]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class SpreadCellChangedClassExcel : SpreadCellChangedClass
    {
        private int m_rowWS;
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int RowWS { get { return m_rowWS; } set { m_rowWS = value; } }

        private int m_colWS;
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int ColWS { get { return m_colWS; } set { m_colWS = value; } }

        public SpreadCellChangedClassExcel(int row, int col, object newValue, object oldValue, int rowWS, int colWS) : base(row, col, newValue, oldValue)
        {
            this.Row = row;
            this.Col = col;
            this.OldValue = oldValue;
            this.NewValue = newValue;
            // RowWS and ColWS are stored apart from Row and Col, so one instance carries two
            // separate coordinate pairs.
            this.RowWS = rowWS;
            this.ColWS = colWS;
        }

        public SpreadCellChangedClassExcel()
        {
        }
    }
}
