/*
 * Wraps a non-generic Hashtable so it can be written to and read from XML as a flat list of Item
 * elements. Each Item holds a Key element and a Value element, serialized with XmlSerializer for
 * the types in typeOfKey and typeOfValue. A subclass must set those two types in its constructor
 * before WriteXml or ReadXml runs. ATOEntityConfigurationHashtable stores string keys and adds int
 * overloads that convert the key with ToString, so 5 and "5" address the same entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardSharedStructures;
using System.ComponentModel;
using BoardSharedStructures.Json;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Runtime.Serialization;

namespace BoardUtilities
{
    [Serializable]
    [XmlInclude(typeof(SelectHashtable))]
    public abstract class SerializableHashtable : IXmlSerializable
    {
        /// <summary>
        /// Both types are passed to the XmlSerializer constructors in WriteXml and ReadXml.
        /// </summary>
        protected Type typeOfKey;
        protected Type typeOfValue;

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Hashtable data
        {
            get { return m_data; }
            set { m_data = value; }
        }
        protected Hashtable m_data = new Hashtable();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [JsonServerIgnore]
        public virtual ICollection Keys
        {
            get { return data.Keys; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [JsonServerIgnore]
        public ICollection Values
        {
            get { return data.Values; }
        }

        [JsonServerIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Count
        {
            get { return data.Count; }
        }

        public virtual void Clear()
        {
            data.Clear();
        }

        public virtual void CopyTo(Array array, int arrayIndex)
        {
            data.CopyTo(array, arrayIndex);
        }

        public virtual IDictionaryEnumerator GetEnumerator()
        {
            return data.GetEnumerator();
        }

        public virtual void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            data.GetObjectData(info, context);
        }

        public virtual void  WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeOfKey, new XmlRootAttribute("Key"));
            XmlSerializer valueSerializer = new XmlSerializer(typeOfValue, new XmlRootAttribute("Value"));

            foreach (object key in data.Keys)
            {
			// Entries whose value is null, an empty collection or an empty array are not written,
			// so they are absent after a round trip through ReadXml.
			if (data[key] == null)
				continue;
                if (data[key] is ICollection && ((ICollection)data[key]).Count == 0) 
                    continue;
                if (data[key] is Array && ((Array)data[key]).Length == 0)
                    continue;
                // Each entry becomes an Item element containing Key and then Value, with the root
                // names taken from the XmlRootAttribute overrides above.
                writer.WriteStartElement("Item",string.Empty);
                keySerializer.Serialize(writer, key);
                valueSerializer.Serialize(writer, data[key]);
                writer.WriteEndElement();
            }
        }

        public virtual void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeOfKey, new XmlRootAttribute("Key"));
            XmlSerializer valueSerializer = new XmlSerializer(typeOfValue, new XmlRootAttribute("Value"));

            // An empty wrapper element holds no entries, and Skip moves the reader past it so the
            // caller continues at the next node.
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }

            reader.ReadStartElement(); 
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)  
            {
                reader.MoveToContent();
                // Reads Item elements until an end tag is reached, skipping any empty elements,
                // and the following ReadEndElement consumes that end tag.
                while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    if (reader.IsEmptyElement)
                    {
                        reader.Skip();
                        continue;
                    }
                   reader.ReadStartElement("Item");
                    object key = keySerializer.Deserialize(reader);
                    object value = valueSerializer.Deserialize(reader);
                    // Hashtable.Add throws ArgumentException when a key repeats in the XML or is
                    // already in data, because data is not cleared before reading.
                    data.Add(key, value);
                    reader.MoveToContent();
                }
                reader.ReadEndElement();  
            }
            reader.ReadEndElement();  
        }

        /// <summary>
        /// Describes a "data" element whose content is any sequence of elements, so Item, Key and
        /// Value are not constrained by this schema.
        /// </summary>
        public virtual XmlSchema GetSchema()
        {
            XmlSchema schema = new XmlSchema();
            schema.TargetNamespace = "http://schemas.example/Schemas/";
            // The Id is the runtime type name, for example ATOEntityConfigurationHashtable for
            // that subclass.
            schema.Id = this.GetType().Name;

            XmlSchemaElement schemaElement = new XmlSchemaElement();
            schemaElement.Name = "data";

            schema.Items.Add(schemaElement);

            XmlSchemaComplexType complexType = new XmlSchemaComplexType();
            XmlSchemaSequence sequence = new XmlSchemaSequence();
            XmlSchemaAny any = new XmlSchemaAny();
            any.MinOccurs = 0;
            // XmlSchema treats decimal.MaxValue as "unbounded".
            any.MaxOccurs = decimal.MaxValue;
            sequence.Items.Add(any);
            complexType.Particle = sequence;

            schemaElement.SchemaType = complexType;

            return schema;
        }

    }

	/// <summary>
	/// This class contains entity ids as string keys and ATOEntityConfigurationStructure as values
	/// </summary>
	[Serializable]
	public class ATOEntityConfigurationHashtable : SerializableHashtable
	{
		/// <summary>
		/// These types drive the XML serializers, so keys are written as strings and values as
		/// ATOEntityConfigurationStructure.
		/// </summary>
		public ATOEntityConfigurationHashtable()
		{
			this.typeOfKey = typeof (string);
			this.typeOfValue = typeof (ATOEntityConfigurationStructure);
		}
		#region Custom methods
		/// <summary>
		/// Replaces the value when the key already exists instead of throwing, unlike
		/// Hashtable.Add; key 7 is stored as "7".
		/// </summary>
		public virtual void Add(int key, ATOEntityConfigurationStructure value)
		{
			if (data.ContainsKey(key.ToString()))
				data[key.ToString()] = value;
			else
				data.Add(key.ToString(), value);
		}


		/// <summary>
		/// Hashtable.Contains and ContainsKey perform the same lookup, so both overloads give the
		/// same answer.
		/// </summary>
		public virtual bool Contains(int key)
		{
			return data.Contains(key.ToString());
		}


		public virtual bool ContainsKey(int key)
		{
			return data.ContainsKey(key.ToString());
		}

		public virtual bool Contains(string key)
		{
			return data.Contains(key);
		}

		public virtual bool ContainsKey(string key)
		{
			return data.ContainsKey(key);
		}

		public virtual bool ContainsValue(ATOEntityConfigurationStructure value)
		{
			return data.ContainsValue(value);
		}

		public virtual void Remove(int key)
		{
			data.Remove(key.ToString());
		}

		public virtual ATOEntityConfigurationStructure this[string key]
		{
			// A missing key returns null, because the Hashtable indexer yields null and casting
			// null succeeds; the setter adds or replaces the entry.
			get { return (ATOEntityConfigurationStructure) data[key]; }
			set { data[key] = value; }
		}

		/// <summary>
		/// Converts the key with ToString, so this[3] and this["3"] reach the same entry.
		/// </summary>
		public virtual ATOEntityConfigurationStructure this[int key]
		{
			get { return (ATOEntityConfigurationStructure) data[key.ToString()]; }
			set { data[key.ToString()] = value; }	}
		#endregion
    }
}
