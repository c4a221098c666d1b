namespace BoardSharedStructures
{
	using System;
	using System.Runtime.Serialization;
	using System.Xml.Serialization;

	/// <summary>
	/// Named connection to an SAP extraction server.
	/// </summary>
	[Serializable]
	public class TheobaldConnection
	{
		/// <summary>
		/// Written as an XML attribute, not as an element, under XML serialization.
		/// </summary>
		[XmlAttribute]
		[DataMember]
		public string Name { get; set; }

		[XmlAttribute]
		[DataMember]
		public string URL { get; set; }
	}
}
