/*
 * Serializable record that pairs a list of per-page layout entities with a database name and a
 * master Guid, marked for both the data-contract and XML serializers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardBaseClasses;

namespace BoardBaseClasses {
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [Serializable]
    public sealed class MasterSelection {
        /// <summary>
        /// Stores the given list reference itself, so later changes the caller makes to that list
        /// show through EntitiesByPage.
        /// </summary>
        public MasterSelection(List<BoardSharedStructures.LayoutEntityByPage> list, string database, Guid masterGuid)
        {
            this.m_EntitiesByPage = list;
            this.Database = database;
            this.MasterGuid = masterGuid;
        }

        /// <summary>
        /// Private, so outside code must use the three-argument constructor.
        /// </summary>
        private MasterSelection(){
        }

        private List<BoardSharedStructures.LayoutEntityByPage> m_EntitiesByPage;
        [DataMember]
        [XmlArray]
        public List<BoardSharedStructures.LayoutEntityByPage> EntitiesByPage {
            // Never returns null: a missing list is replaced by an empty one on first read, so
            // even after the setter assigns null the next read yields an empty list.
            get { return m_EntitiesByPage ?? (m_EntitiesByPage = new List<BoardSharedStructures.LayoutEntityByPage>()); }
            set { m_EntitiesByPage = value; }
        }

        [DataMember]
        [XmlAttribute]
        public string Database { get; set; }

        [DataMember]
        [XmlAttribute]
        public Guid MasterGuid {get;set;}


    }
}
