/*
 * Defines the column descriptor, which adds a block Guid, a BlockDDv value, a heading and two
 * column indices to the shared element and entity fields of SpreadDescription. Five subclasses
 * mark the column kind by their type alone: label, value, total, grand total and drill. Only the
 * drill kind adds data, a Layout. The KnownType and XmlInclude lists on the base class let either
 * serializer restore the exact subclass from a member declared as SpreadColDescription.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using BoardUtilities;
using System.ComponentModel;

namespace BoardSharedStructures
{
  #region CLIENT SHARED
	/// <summary>
	/// Each subclass must appear in both attribute lists. A subclass left out of either list fails
	/// to serialize through a member typed as this class.
	/// </summary>
	[Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	[KnownType(typeof(ValueSpreadColDescription))]
	[KnownType(typeof(GrandTotalSpreadColDescription))]
	[KnownType(typeof(DrillSpreadColDescription))]
	[KnownType(typeof(TotalSpreadColDescription))]
	[KnownType(typeof(LabelSpreadColDescription))]
	[XmlInclude(typeof(LabelSpreadColDescription))]
	[XmlInclude(typeof(ValueSpreadColDescription))]
	[XmlInclude(typeof(GrandTotalSpreadColDescription))]
	[XmlInclude(typeof(DrillSpreadColDescription))]
	[XmlInclude(typeof(TotalSpreadColDescription))]
	public class SpreadColDescription : SpreadDescription
	{
		#region SpreadColDescription Members
		private Guid m_BlockID;
		[DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Guid BlockID{get {return m_BlockID;} set {m_BlockID=value;}}

		private	short   m_BlockDDv;
		[DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public short   BlockDDv{get {return m_BlockDDv;} set {m_BlockDDv=value;}}

		private	string m_ColHeading;
		[DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public string ColHeading{get {return m_ColHeading;} set {m_ColHeading=value;}}
		
		/// <summary>
		/// SpreadCol and ColInValues are separate indices. Nothing here keeps them in step, so
		/// callers must set both.
		/// </summary>
		private	int    m_SpreadCol;
		[DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public int    SpreadCol{get {return m_SpreadCol;} set {m_SpreadCol=value;}}
		
		private	int    m_ColInValues;
		[DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public int    ColInValues{get {return m_ColInValues;} set {m_ColInValues=value;}}
		#endregion
	}
	
	/// <summary>
	/// Adds no members. Only its type separates a label column from the other kinds, and the base
	/// class's attribute lists keep that type through serialization.
	/// </summary>
	[Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	public class LabelSpreadColDescription : SpreadColDescription
	{
		/// <summary>
		/// A public parameterless constructor is required by XmlSerializer, and each subclass here
		/// provides one.
		/// </summary>
		public LabelSpreadColDescription() : base()
		{
		}
	}

	[Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	public class ValueSpreadColDescription : SpreadColDescription
	{
		public ValueSpreadColDescription() : base()
		{
		}
	}

	[Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	public class TotalSpreadColDescription : SpreadColDescription
	{
		public TotalSpreadColDescription() : base()
		{
		}
	}

	[Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	public class GrandTotalSpreadColDescription : SpreadColDescription
	{
		public GrandTotalSpreadColDescription() : base()
		{
		}
	}

	[Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	public class DrillSpreadColDescription : SpreadColDescription
	{
		#region	DrillSpreadColDescription members
		/// <summary>
		/// Only drill columns carry a Layout. It is null until assigned, because the constructor
		/// sets nothing and data-contract deserialization runs no constructor.
		/// </summary>
		private	Layout	m_layout;
		[DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Layout	Layout{get{return m_layout;}set {m_layout=value;}}

		#endregion

		#region	methods
		public	DrillSpreadColDescription() :base()
		{
		}
		#endregion
	}
  #endregion
}
