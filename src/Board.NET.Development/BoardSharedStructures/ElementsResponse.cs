/*
 * Carries a list of Element values and two integer counters through data-contract and XML
 * serialization. GetCopy builds a new response with the same counters and a new list that holds
 * the same Element references.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
	[Serializable()]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	public class ElementsResponse : IServerActionResponse
	{
		private List<Element> m_Elements;
		[DataMember] public List<Element> Elements { get { return m_Elements; } set { m_Elements = value; } }

		private int m_ArrayPosition;
		[DataMember] public int ArrayPosition { get { return m_ArrayPosition; } set { m_ArrayPosition = value; } }

		private int m_Total;
		[DataMember] public int Total { get { return m_Total; } set { m_Total = value; } }

		public ElementsResponse()
		{
		}

		public ElementsResponse GetCopy()
		{
			ElementsResponse elementsCopy = new ElementsResponse() { m_Total = this.m_Total, m_ArrayPosition = this.m_ArrayPosition };


			// A null source list stays null in the copy. Otherwise adding or removing entries in
			// the copy leaves the original list untouched, but both lists still share the Element
			// objects.
			if (this.m_Elements != null)
			{
				elementsCopy.m_Elements = new List<Element>();

				foreach (Element elem in this.m_Elements)
				{
					elementsCopy.Elements.Add(elem);
				}
			}

            

			return elementsCopy;
		}
	}
}
