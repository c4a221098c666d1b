/*
 * Holds a new element for an entity: the entity index, the element, and flags for auto-increment
 * and description editing, plus a list of further elements of the same type. Entity is looked up
 * through the data dictionary named by DbName, so DbName has to be assigned before Entity is read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;
using BoardBaseClasses;
namespace BoardSharedStructures
{
    [Serializable()]
    [XmlRoot(Namespace = BoardServiceSchemaDefinitions.SCHEMA)]
    [DataContract(Namespace = BoardServiceSchemaDefinitions.SCHEMA)]
    public class ATONewElement
    {
        /// <summary>
        /// Excluded from binary serialization, so after deserializing, DbName has to be assigned
        /// again before Entity is read.
        /// </summary>
        [NonSerialized]
        private string _DbName;

        /// <summary>
        /// Description editing starts enabled; the other flags keep their false default.
        /// </summary>
        public ATONewElement() { AllowDescEditing = true; }
        public int EntityIdx { get; set; }
        public Element ThisElement { get; set; }
        public bool AutoIncremental { get; set; }
        public bool AllowDescEditing { get; set; }

        [NonSerialized]
        private ATOEntityConfigurationStructure _Configuration;

        [XmlIgnore()]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DbName
        {
            set{ _DbName = value;}
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore()]
        public Entity Entity
        {
            // Resolves on every read by indexing the named dictionary's Entities with EntityIdx,
            // so an index outside that collection fails here.
            get { return global::BoardBaseClasses.BoardContext.Current.GetDataDictionary(_DbName).Entities[this.EntityIdx]; }
        }

        [XmlIgnore()]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ATOEntityConfigurationStructure Configuration
        {
            set
            {
                _Configuration = value;
            }
            get
            {
                return _Configuration;
            }
        }

        private List<ATONewElement> _MoreAggElements;
        public List<ATONewElement> MoreAggElements
        {
            set { _MoreAggElements = value; }
            get
            {
                // Created on first read, so callers can add to it without a null check; assigning
                // null only resets it to a fresh empty list on the next read.
                if (_MoreAggElements == null)
                {
                    _MoreAggElements = new List<ATONewElement>();
                    
                }
                return _MoreAggElements;
            }
        }
    }
}
