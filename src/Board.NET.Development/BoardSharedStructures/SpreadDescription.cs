/*
 * Abstract base shared by row and column descriptors, holding an element description and index,
 * entity identifiers, an ordinal position, an LTVGenum type and an original position. Each
 * property reads and writes its backing field with no checks.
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
	/// These entries let both serializers write a SpreadColDescription or SpreadRowDescription
	/// through a member declared as SpreadDescription. The deeper subclasses are listed on those
	/// two classes in turn.
	/// </summary>
	[Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	[KnownType(typeof(SpreadColDescription))]
	[KnownType(typeof(SpreadRowDescription))]
	[XmlInclude(typeof(SpreadColDescription))]
	[XmlInclude(typeof(SpreadRowDescription))]
	public abstract class SpreadDescription
	{
		#region SpreadDescription Members
		private	string m_ElementDescription;
		[DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
		public string ElementDescription{get	{return m_ElementDescription;}	set	{m_ElementDescription=value;}}

		private	int    m_ElementIdx;
		[DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
		public int    ElementIdx{get	{return m_ElementIdx;}	set	{m_ElementIdx=value;}}

		private	short   m_EntityDDe;
		[DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
		public short   EntityDDe{get	{return m_EntityDDe;}	set	{m_EntityDDe=value;}}

		private	int    m_EntityIdx;
		[DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
		public int    EntityIdx{get	{return m_EntityIdx;}	set	{m_EntityIdx=value;}}
		
		/// <summary>
		/// EntityOrdinalPosition is a short, so values are limited to -32768 through 32767.
		/// </summary>
		private	short   m_EntityOrdinalPosition;
		[DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
		public short   EntityOrdinalPosition{get	{return m_EntityOrdinalPosition;}	set	{m_EntityOrdinalPosition=value;}}

		private	LTVGenum    m_LTVGtype;
		[DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
		public LTVGenum	LTVGtype{get	{return m_LTVGtype;}	set	{m_LTVGtype=value;}}

    /// <summary>
    /// OriginalPosition is set independently of the element and entity indices, and nothing here
    /// derives one from the other.
    /// </summary>
    private	int    m_originalPosition;
    [DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
    public int OriginalPosition{get	{return m_originalPosition;}	set	{m_originalPosition=value;}}
    #endregion
  }
  #endregion
}
