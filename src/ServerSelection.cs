/*
 * Holds a serializable list of per-entity server selection entries. Each entry pairs an index with
 * a status tree level and a byte array of element statuses. The list is exposed two ways: Items
 * for data-contract and XML serialization, and ItemsSerialize as an array for designer
 * serialization.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Linq;
using System.ComponentModel;

namespace BoardSharedStructures
{
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class ServerSelectionList
    {
      private List<ServerSelectionEntities> m_items;

      [DataMember]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public List<ServerSelectionEntities> Items
      {
        // Created empty on first read, so the getter never returns null.
        get
        {
          if (m_items == null)
            m_items = new List<ServerSelectionEntities>();
          return m_items;
        }
        set { m_items = value; }
      }

      /// <summary>
      /// Designer serialization reads this array instead of Items, and XmlSerializer skips it. The
      /// getter returns a copy, so editing the array leaves Items unchanged. The setter copies the
      /// given array into a new list, and a null array makes the List constructor throw.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      [XmlIgnore]
      public ServerSelectionEntities[] ItemsSerialize
      {
        get
        {
          return Items.ToArray();
        }
        set
        {
          Items = new List<ServerSelectionEntities>(value);
        }
      }
    }

    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class ServerSelectionEntities
    {
      private int m_Idx;
      private byte m_statusTreeLevel;
      private byte[] m_elementStatusList;

      [XmlAttribute]
      [DataMember]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      public byte StatusTreeLevel { get { return m_statusTreeLevel; } set { m_statusTreeLevel = value; } }

      [DataMember]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      [XmlAttribute]
      public int Idx { get { return m_Idx; } set { m_Idx = value; } }

      [DataMember]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      public byte[] ElementStatusList { get { return m_elementStatusList; } set { m_elementStatusList = value; } }
    }
}
