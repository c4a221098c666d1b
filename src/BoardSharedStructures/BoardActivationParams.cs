/*
 * Describes a selection as a tree: the host, capsule and screen, then databases, each with
 * entities, each with a selection mode and member names. Entities and Members are created on first
 * read, so a tree can be built by adding to them directly.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    [DataContract(Namespace = BoardServiceSchemaDefinitions.SCHEMA)]
    public class BoardActivationParams
    {
        [XmlAttribute]
        [DataMember]
        public string Host { get; set; }

        [DataMember]
        [XmlAttribute]
        public string Capsule { get; set; }

        [XmlAttribute]
        [DataMember]
        public string Screen { get; set; }
        
        /// <summary>
        /// Unlike Entities and Members, this list is not created on demand and stays null until
        /// assigned.
        /// </summary>
        [DataMember]
        public List<BoardActivationDatabase> Selection { get; set; }
    }

    [DataContract(Namespace = BoardServiceSchemaDefinitions.SCHEMA)]
    [XmlRoot(ElementName = "Database")]
    public class BoardActivationDatabase
    {
        [DataMember]
        [XmlAttribute]
        public string Name { get; set; }

        private List<BoardActivationEntity> _entities;
        [DataMember]
        public List<BoardActivationEntity> Entities 
        { 
            get
            {
                // The first read creates and keeps an empty list; assigning null makes the next
                // read create a new one.
                return _entities ?? (_entities = new List<BoardActivationEntity>());
            }
            set { _entities = value; }
        }
    }

    [DataContract(Namespace = BoardServiceSchemaDefinitions.SCHEMA)]
    [XmlRoot(ElementName = "Entity")]
    public class BoardActivationEntity
    {
        [DataMember]
        [XmlAttribute]
        public string Name { get; set; }
        
        [DataMember]
        [XmlAttribute]
        public UserSelectionMode SelectionMode { get; set; }

        private List<BoardActivationMember> _members;
        [DataMember]
        public List<BoardActivationMember> Members 
        {
            get
            {
                return _members ?? (_members = new List<BoardActivationMember>());
            }
            set { _members = value; }
        }
    }

    [DataContract(Namespace = BoardServiceSchemaDefinitions.SCHEMA)]
    [XmlRoot(ElementName = "Member")]
    public class BoardActivationMember
    {
        [DataMember]
        [XmlAttribute]
        public string Name { get; set; }
    }
}
