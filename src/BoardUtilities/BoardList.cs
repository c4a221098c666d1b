/*
 * Keeps a generic list and an ObservableCollection<T> copy of it in step, and reads and writes the
 * list as XML. The copy is built lazily from the list's contents on first access. Each hiding
 * method then either repeats the same edit on the copy or rebuilds it from the list. Because these
 * methods hide rather than override, only calls made through a BoardList<T> reference keep the
 * copy current. WriteXml emits each item with its index, and ReadXml feeds items back through
 * Insert, so the copy is filled as the list is read.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

#endregion

namespace BoardUtilities
{
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/", ElementName = "BoardList")]
    [Serializable]
    public class BoardList<T> : List<T>, IXmlSerializable
    {
        /// <summary>
        /// Excluded from binary serialization, so after such deserialization it is null and the
        /// getter rebuilds it.
        /// </summary>
        [NonSerialized] private ObservableCollection<T> m_observable;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public ObservableCollection<T> Observable {
            // The first read copies the current items in order; a list holding three items yields
            // a copy holding the same three.
            get {
                if (m_observable == null) {
                    m_observable = new ObservableCollection<T>();
                    if (Count > 0) {
                        foreach (T item in this) m_observable.Add(item);
                    }
                }

                return m_observable;
            }
            // Later mirrored edits go to whatever collection is assigned here, including null,
            // which makes the next read rebuild.
            set {
                m_observable = value;
            }
        }

        #region Constructors

        public BoardList() : base()
        {
        }

        public BoardList(int capacity) : base(capacity)
        {
        }

        public BoardList(IEnumerable<T> collection) : base(collection)
        {
        }

        #endregion
        #region List<T> Override Methods

        /// <summary>
        /// The copy is changed first, so its positions match the list's after both calls.
        /// </summary>
        public new void Add(T item)
        {
            Observable.Add(item);
            base.Add(item);
        }

        public new void AddRange(IEnumerable<T> collection)
        {
            // The collection is enumerated twice, once per item for the copy and once by the base
            // call.
            foreach (T item in collection) {
                Observable.Add(item);
            }
            base.AddRange(collection);
        }

        public new void Clear()
        {
            base.Clear();
            Observable.Clear();
        }

        public new void ForEach(Action<T> action)
        {
            base.ForEach(action);
            RefillObservable();
        }

        /// <summary>
        /// ObservableCollection rejects an index past its Count, and that throw comes before the
        /// list is touched.
        /// </summary>
        public new void Insert(int index, T item)
        {
            Observable.Insert(index, item);
            base.Insert(index, item);
        }

        /// <summary>
        /// Inserted items land mid-list, so the copy is rebuilt rather than patched.
        /// </summary>
        public new void InsertRange(int index, IEnumerable<T> collection)
        {
            base.InsertRange(index, collection);
            RefillObservable();
        }

        public new void Remove(T item)
        {
            Observable.Remove(item);
            base.Remove(item);
        }

        public new void RemoveAll(Predicate<T> match)
        {
            base.RemoveAll(match);
            RefillObservable();
        }

        public new void RemoveAt(int index)
        {
            Observable.RemoveAt(index);
            base.RemoveAt(index);
        }

        /// <summary>
        /// Removing at the same index repeatedly works because later items shift down; index 2 with
        /// count 3 takes positions 2, 3 and 4.
        /// </summary>
        public new void RemoveRange(int index, int count)
        {
            for (int i = 0; i < count; i++) {
                Observable.RemoveAt(index);
            }
            base.RemoveRange(index, count);
        }

        public new void Reverse()
        {
            base.Reverse();
            RefillObservable();
        }

        public new void Reverse(int index, int count)
        {
            base.Reverse(index, count);
            RefillObservable();
        }

        public new void Sort()
        {
            base.Sort();
            RefillObservable();
        }

        public new void Sort(Comparison<T> comparison)
        {
            base.Sort(comparison);
            RefillObservable();
        }

        public new void Sort(IComparer<T> comparer)
        {
            base.Sort(comparer);
            RefillObservable();
        }

        public new void Sort(int index, int count, IComparer<T> comparer)
        {
            base.Sort(index, count, comparer);
            RefillObservable();
        }

        /// <summary>
        /// Clear raises a reset notification on the copy, then each Add raises its own add
        /// notification.
        /// </summary>
        private void RefillObservable()
        {
            Observable.Clear();
            foreach (T item in this) {
                Observable.Add(item);
            }
        }
        #endregion

        #region IXmlSerializable Specific Methods

        /// <summary>
        /// Built once per closed type T on first use; the roots name the Key and Value elements
        /// written per item.
        /// </summary>
        private static readonly Lazy<XmlSerializer> s_keySerializer =
            new Lazy<XmlSerializer>(() => new XmlSerializer(typeof(int), new XmlRootAttribute("Key")));
        private static readonly Lazy<XmlSerializer> s_valueSerializer =
            new Lazy<XmlSerializer>(() => new XmlSerializer(typeof(T), new XmlRootAttribute("Value")));

        /// <summary>
        /// Two items produce two Item elements, holding keys 0 and 1, each followed by its Value.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = s_keySerializer.Value;
            var valueSerializer = s_valueSerializer.Value;

            for (int i = 0; i < Count; i++) {
                writer.WriteStartElement("Item", "");
                keySerializer.Serialize(writer, i);
                valueSerializer.Serialize(writer, base[i]);
                writer.WriteEndElement();
            }
        }

        public void ReadXml(XmlReader reader)
        {
            var keySerializer = s_keySerializer.Value;
            var valueSerializer = s_valueSerializer.Value;

            // An empty wrapper element holds no items, so it is skipped and the list is left
            // unchanged.
            if (reader.IsEmptyElement) {
                reader.Skip();
                return;
            }

            reader.ReadStartElement();
            // Each outer pass normally reads one Item: the inner loop stops at that Item's end
            // tag, which the line after it consumes.
            while (reader.NodeType != XmlNodeType.EndElement) {
                reader.MoveToContent();
                while (reader.NodeType != XmlNodeType.EndElement) {
                    reader.ReadStartElement("Item");
                    var key = (int)keySerializer.Deserialize(reader);
                    var value = (T)valueSerializer.Deserialize(reader);
                    // Keys arrive as 0, 1, 2, so on an empty list each insert appends; a key
                    // larger than Count throws.
                    Insert(key, value);
                    reader.MoveToContent();
                }
                reader.ReadEndElement();
            }

            // Consumes the wrapper's own end tag left after the last Item.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Describes an element named data holding any elements from zero up to unbounded, which
        /// Decimal.MaxValue denotes for MaxOccurs.
        /// </summary>
        public XmlSchema GetSchema()
        {
            var schema = new XmlSchema();
            schema.TargetNamespace = @"http://jalmenia.com/Schemas/";

            schema.Id = "BoardList";

            var element = new XmlSchemaElement();
            element.Name = "data";
            schema.Items.Add(element);

            var type = new XmlSchemaComplexType();
            var sequence = new XmlSchemaSequence();
            var any = new XmlSchemaAny();
            any.MinOccurs = 0;
            any.MaxOccurs = Decimal.MaxValue;
            sequence.Items.Add(any);
            type.Particle = sequence;
            element.SchemaType = type;

            return schema;
        }
        #endregion
    }
}
