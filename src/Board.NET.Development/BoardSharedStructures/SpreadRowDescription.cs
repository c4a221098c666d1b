/*
 * Defines the row descriptor, which adds row positions, a RowOk byte, a break counter and a
 * reverse ordinal to the shared fields of SpreadDescription. Five subclasses mark the row kind by
 * type alone: label, value, total, grand total and drill. Only the drill kind adds data, a
 * GuidLayout and a DrillLevel. These properties carry DataMember but, unlike the column
 * descriptors, no DesignerSerializationVisibility attribute.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace BoardSharedStructures
{
  #region CLIENT SHARED
	/// <summary>
	/// Each subclass must appear in both attribute lists. A subclass left out of either list fails
	/// to serialize through a member typed as SpreadRowDescription.
	/// </summary>
	[Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	[KnownType(typeof(DrillSpreadRowDescription))]
	[KnownType(typeof(GrandTotalSpreadRowDescription))]
	[KnownType(typeof(TotalSpreadRowDescription))]
	[KnownType(typeof(LabelSpreadRowDescription))]
	[KnownType(typeof(ValueSpreadRowDescription))]
	[XmlInclude(typeof(LabelSpreadRowDescription))]
	[XmlInclude(typeof(ValueSpreadRowDescription))]
	[XmlInclude(typeof(DrillSpreadRowDescription))]
	[XmlInclude(typeof(TotalSpreadRowDescription))]
	[XmlInclude(typeof(GrandTotalSpreadRowDescription))]
	public class SpreadRowDescription : SpreadDescription
	{
		#region SpreadRowDescription Members
		private	int    m_RowReference;
		[DataMember] public int    RowReference{get {return m_RowReference;} set {m_RowReference=value;}}

		/// <summary>
		/// RowOk is a byte, so it holds 0 through 255 rather than a true or false value.
		/// </summary>
		private	byte   m_RowOk;
		[DataMember] public byte   RowOk{get {return m_RowOk;} set {m_RowOk=value;}}

		/// <summary>
		/// SpreadRow, RowInValues and RowInValuesROW are three separate indices. No code here links
		/// them, so each must be set explicitly.
		/// </summary>
		private	int    m_SpreadRow;
		[DataMember] public int    SpreadRow{get {return m_SpreadRow;} set {m_SpreadRow=value;}}

		private	int    m_RowInValues;
		[DataMember] public int    RowInValues{get {return m_RowInValues;} set {m_RowInValues=value;}}

		private	int    m_RowInValuesROW;
		[DataMember] public int    RowInValuesROW{get {return m_RowInValuesROW;} set {m_RowInValuesROW=value;}}

		private int    m_BreakRowCounter;
		[DataMember] public int    BreakRowCounter{get {return m_BreakRowCounter;} set {m_BreakRowCounter=value;}}

		/// <summary>
		/// Stored separately from the inherited EntityOrdinalPosition. The class does not compute
		/// either value from the other.
		/// </summary>
		private short   m_EntityOrdinalPositionReverse;
		[DataMember] public short   EntityOrdinalPositionReverse{get {return m_EntityOrdinalPositionReverse;} set {m_EntityOrdinalPositionReverse=value;}}

		#endregion
	}
	
	/// <summary>
	/// Adds no members. Its type alone marks a label row after deserialization.
	/// </summary>
	[Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	public class LabelSpreadRowDescription : SpreadRowDescription
	{
		public LabelSpreadRowDescription() : base()
		{
		}
	}

	[Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	public class ValueSpreadRowDescription : SpreadRowDescription
	{
		public ValueSpreadRowDescription() : base()
		{
		}
	}

	[Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	public class TotalSpreadRowDescription : SpreadRowDescription
	{
		public TotalSpreadRowDescription() : base()
		{
		}
	}

	[Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	public class GrandTotalSpreadRowDescription : SpreadRowDescription
	{
		public GrandTotalSpreadRowDescription() : base()
		{
		}
	}

	[System.Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	public class DrillSpreadRowDescription : SpreadRowDescription
	{
		#region	DrillSpreadRowDescription members
		/// <summary>
		/// GuidLayout stays null and DrillLevel stays 0 until assigned, because the constructor
		/// sets neither.
		/// </summary>
		private	GuidLayout	m_guidLayout;
		[DataMember] public  GuidLayout	GuidLayout{get{return m_guidLayout;}set {m_guidLayout=value;}}

		private	int	m_drillLevel;
		[DataMember] public  int	DrillLevel{get{return m_drillLevel;}set {m_drillLevel=value;}}
		#endregion

		#region	methods
		public	DrillSpreadRowDescription() :base()
		{
		}
		#endregion
	}
  #endregion
}
