/*
 * Defines a bindable entity record whose settings are persisted as XML attributes and data
 * contract members: widths, item counts, element index bounds, sort and display choices, mask,
 * group and flags. Each setter raises a property-change notification. Instances come from one of
 * three constructors. The parameterless one hands out descending negative Idx values. The copy and
 * full constructors both route through CoreEntityInitialization, which assigns via the setters.
 * Saturation and DebugDescription are computed read-only views kept out of XML and designer
 * serialization.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
	using System;
	using System.Xml;
    using System.ComponentModel;
	using global::BoardBaseClasses;
	using BoardUtilities;
	[Serializable]
	[DataContract( Namespace = "http://jalmenia.com/Schemas/" )]
	[XmlRoot( Namespace = "http://jalmenia.com/Schemas/" )]
	public class CoreEntity : BoardBindableClass
	{
		private bool m_IsRollupEntity;
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[XmlAttribute]
		[DataMember]
		public bool IsRollupEntity
		{
			get { return m_IsRollupEntity; }
			set
			{
				m_IsRollupEntity = value;
				NotifyPropertyChanged( "IsRollupEntity" );
			}
		}

        private bool _allowUserView = true;
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        [XmlAttribute]
        [DataMember]
        public bool AllowUserView
        {
            get { return _allowUserView; }
            set { _allowUserView = value; NotifyPropertyChanged( "AllowUserView" ); }
        }
        
        private string _description;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlAttribute]
        [DataMember]
        public string Description
        {
            get { return _description; }
            set { _description = value; NotifyPropertyChanged("Description"); }
        }

		/// <summary>
		/// Read-only mirror of the description backing field. It is excluded from XML
		/// serialization, hidden from designer serialization and carries no DataMember, so it never
		/// round-trips.
		/// </summary>
		[XmlIgnore]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public string DebugDescription
		{
			get { return _description; }
		}
		private short _codeWidth;
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        [XmlAttribute]
        [DataMember]
        public short CodeWidth
        {
            get { return _codeWidth; }
            set { _codeWidth = value; NotifyPropertyChanged( "CodeWidth" ); }
        }

        private short _descWidth;
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        [XmlAttribute]
        [DataMember]
        public short DescWidth
        {
            get { return _descWidth; }
            // Raises "Display" before "DescWidth", so listeners bound to Display also refresh when
            // only the description width changes.
            set { _descWidth = value; NotifyPropertyChanged( "Display" ); NotifyPropertyChanged( "DescWidth" ); }
        }

		private int _idx;
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        [XmlAttribute]
		[DataMember]
        public int Idx
        {
            get { return _idx; }
            set { _idx = value; NotifyPropertyChanged( "Idx" ); }
        }

		private int _itemNumber;
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[DataMember]
        [XmlAttribute]
        public int ItemNumber
        {
            get { return _itemNumber; }
            set { _itemNumber = value; NotifyPropertyChanged( "ItemNumber" ); }
        }

		private int _maxItemNumber;
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        [DataMember]
        [XmlAttribute]
        public int MaxItemNumber
        {
            get { return _maxItemNumber; }
            set { _maxItemNumber = value; NotifyPropertyChanged( "MaxItemNumber" ); }
        }

		private SortByEnum _sortBy;
        
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        [DataMember]
        [XmlAttribute]
        public SortByEnum SortBy
        {
            get { return _sortBy; }
            set { _sortBy = value; NotifyPropertyChanged( "SortBy" ); }
        }

		private DisplayEnum _display;
        [DataMember]
        [XmlAttribute]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        public DisplayEnum Display
        {
            get { return _display; }
            set { _display = value; NotifyPropertyChanged( "Display" ); }
        }

		private int _ElementIdxMax;
        [DataMember]
        [XmlAttribute]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        public int ElementIdxMax
        {
            get { return _ElementIdxMax; }
            set { _ElementIdxMax = value; NotifyPropertyChanged( "ElementIdxMax" ); }
        }

		private int _ElementIdxMin;
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[DataMember]
        [XmlAttribute]
        public int ElementIdxMin
        {
            get { return _ElementIdxMin; }
            set { _ElementIdxMin = value; NotifyPropertyChanged( "ElementIdxMin" ); }
        }

		private string m_DefaultRowFormatter;

        [DataMember]
        [XmlAttribute]
        public string DefaultRowFormatter
        {
            get { return m_DefaultRowFormatter; }
            set
            {
                m_DefaultRowFormatter = value;
                NotifyPropertyChanged( "DefaultRowFormatter" );
            }
        }

        private string _mask;
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        [XmlAttribute]
        [DataMember]
        public string Mask
        {
            get { return _mask; }
            set { _mask = value; NotifyPropertyChanged( "Mask" ); }
        }
        private string _group;
        [DataMember]
        [XmlAttribute]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        public string Group
        {
            get { return _group; }
            set { _group = value; NotifyPropertyChanged( "Group" ); }
        }

        /// <summary>
        /// Percentage of ElementIdxMax over MaxItemNumber, rounded with Math.Round's default
        /// to-even midpoint rule. ElementIdxMax 37 and MaxItemNumber 200 give 18.5, which rounds to
        /// 18.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public int Saturation
		{
			get
			{
				// A zero MaxItemNumber returns 0 instead of dividing by zero, which in double
				// arithmetic would give infinity or NaN before the int cast.
				if ( this.MaxItemNumber == 0 ) return 0;
				return (int)Math.Round( ( ( 100.0D ) * this.ElementIdxMax / MaxItemNumber ) );
			}
		}
		
		
		/// <summary>
		/// Static counter shared by every instance. Each parameterless construction takes its
		/// current value and then decrements it, so the first such instance gets Idx -1 and the
		/// second gets -2. The other constructors don't chain to the parameterless one, so they
		/// leave the counter untouched and take Idx from their input.
		/// </summary>
		private static int _count = -1;
		public CoreEntity()
		{
			// Assigned through the property so the Idx notification fires. The two width fields
			// are written directly and raise none.
			Idx = _count--;
			_codeWidth = 0;
			_descWidth = 0;
		}

		/// <summary>
		/// Copies every persisted setting plus IsDefaultTemporal from e, including its Idx, and e
		/// must not be null. Mask and DefaultRowFormatter aren't parameters of the initializer, so
		/// they are copied separately afterwards.
		/// </summary>
		public CoreEntity(CoreEntity e)
		{
			CoreEntityInitialization( e.Idx, e.Description, e.CodeWidth, e.DescWidth, e.ItemNumber, e.MaxItemNumber, e.SortBy, e.Display, e.IsRollupEntity, e.AllowUserView, e.ElementIdxMin, e.ElementIdxMax, e.IsDefaultTemporal, e.Group );
			Mask = e.Mask;
			DefaultRowFormatter = e.DefaultRowFormatter;
		}

		public CoreEntity( int idx, string description, short codeWidth, short descWidth, int itemNumber, int maxItemNumber, SortByEnum sortBy, DisplayEnum display, bool isRollupEntity, bool allowUserView, int elementIdxMin, int elementIdxMax, bool isDefaultTemporal, string group )
		{
			CoreEntityInitialization( idx, description, codeWidth, descWidth, itemNumber, maxItemNumber, sortBy, display, isRollupEntity, allowUserView, elementIdxMin, elementIdxMax, isDefaultTemporal, group );
		}

		/// <summary>
		/// Shared body of the copy and full constructors. Every assignment goes through a property
		/// setter, so each raises its notification, and DescWidth raises two. Adding a field here
		/// means extending the copy constructor's argument list too.
		/// </summary>
		private void CoreEntityInitialization( int idx, string description, short codeWidth, short descWidth, int itemNumber, int maxItemNumber, SortByEnum sortBy, DisplayEnum display, bool isRollupEntity, bool allowUserView, int elementIdxMin, int elementIdxMax, bool isDefaultTemporal, string group )
		{
			Idx = idx;
			Description = description;
			CodeWidth = codeWidth;
			DescWidth = descWidth;
			ItemNumber = itemNumber;
			MaxItemNumber = maxItemNumber;
			SortBy = sortBy;
			Display = display;
			AllowUserView = allowUserView;
			ElementIdxMin = elementIdxMin;
			ElementIdxMax = elementIdxMax;
			IsRollupEntity = isRollupEntity;
			IsDefaultTemporal = isDefaultTemporal;
			Group = group;
		}

		/// <summary>
		/// Marked XmlIgnore and carrying no DataMember, so it is set only in code and through the
		/// constructors, not by XML or data contract deserialization.
		/// </summary>
		private bool _IsDefaultTemporal;
        [XmlIgnore]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool IsDefaultTemporal
		{
			get { return _IsDefaultTemporal; }
			set { _IsDefaultTemporal = value; NotifyPropertyChanged( "IsDefaultTemporal" ); }
		}
	}
}
