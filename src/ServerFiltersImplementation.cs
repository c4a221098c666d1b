/*
 * Defines the serializable server filter model. A FilterParams record says how to choose the
 * elements of one entity, and ServerFilters groups lists of these records by database name into a
 * selection map and a page map. Both maps are created empty on first read.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;
using System.Xml.Serialization;

using BoardUtilities;

namespace BoardSharedStructures
{
    #region Server selection classes

    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class FilterParams
    {
      private int m_EntityIdx;
      private FiltersTypeEnum m_FilterMode;
      /// <summary>
      /// GetActiveElements reads this in BytePosition mode as a bitmask in which bit n, counting
      /// from the least significant bit of byte 0, includes element index n; a null array yields no
      /// elements.
      /// </summary>
      private byte[] m_BytePosition;
      /// <summary>
      /// GetActiveElements keeps these indices in ElementsIdxList mode and removes them in
      /// ElementsIdxListExclude mode. When the array is null, the first mode yields nothing and the
      /// second yields every element.
      /// </summary>
      private int[] m_ElementIdxList;
      private int m_PagerElementIdx;

      [XmlAttribute]
      [DataMember]
      public int EntityIdx { get { return m_EntityIdx; } set { m_EntityIdx = value; } }

      [XmlAttribute]
      [DataMember]
      public FiltersTypeEnum FilterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }

      [DataMember]
      public byte[] BytePosition { get { return m_BytePosition; } set { m_BytePosition = value; } }

      [DataMember]
      public int[] ElementIdxList { get { return m_ElementIdxList; } set { m_ElementIdxList = value; } }

      [DataMember]
      public int PagerElementIdx { get { return m_PagerElementIdx; } set { m_PagerElementIdx = value; } }
    }

    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class ServerFilters
    {
      private GenericSerializableHashtable<string, List<FilterParams>> m_selections;
      private GenericSerializableHashtable<string, List<FilterParams>> m_pages;
      /// <summary>
      /// True once either map exists, and since the getters create the maps, merely reading
      /// Selections or Pages also makes this true.
      /// </summary>
      public bool IsInitialized { get { return m_selections != null || m_pages != null; } }

      [DataMember]
      public GenericSerializableHashtable<string, List<FilterParams>> Selections
      {
        get
        {
          if (m_selections == null)
          {
            m_selections = new GenericSerializableHashtable<string, List<FilterParams>>();
          }
          return m_selections;
        }
        set { m_selections = value; }
      }
      [DataMember]
      public GenericSerializableHashtable<string, List<FilterParams>> Pages
      {
        get
        {
          if (m_pages == null)
          {
            m_pages = new GenericSerializableHashtable<string, List<FilterParams>>();
          }
          return m_pages;
        }
        set { m_pages = value; }
      }
    }
    #endregion
}
