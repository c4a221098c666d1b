using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace BoardUtilities
{
    #region Serializable Structures

    #region Hashtables
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]    
    public class IntDoubleHashtable : SerializableHashtable
    {
        public IntDoubleHashtable()
            : base()
        {
            typeOfKey = typeof(string);
            typeOfValue = typeof(double);
        }

        public virtual void Add(Int32 key, double value)
        {
            if (this.data.ContainsKey(key.ToString(CultureInfo.InvariantCulture)))
                this.data[key.ToString(CultureInfo.InvariantCulture)] = value;
            else
                this.data.Add(key.ToString(CultureInfo.InvariantCulture), value);
        }

        public virtual bool Contains(Int32 key)
        {
            return this.data.Contains(key.ToString(CultureInfo.InvariantCulture));
        }

        public virtual bool ContainsKey(Int32 key)
        {
            return this.data.ContainsKey(key.ToString(CultureInfo.InvariantCulture));
        }

        public virtual bool ContainsValue(double value)
        {
            return this.data.ContainsValue(value);
        }

        public virtual void Remove(Int32 key)
        {
            this.data.Remove(key.ToString(CultureInfo.InvariantCulture));
        }

        public virtual double this[Int32 key]
        {
            get
            {
                return (double)this.data[key.ToString(CultureInfo.InvariantCulture)];
            }
            set
            {
                this.data[key.ToString(CultureInfo.InvariantCulture)] = value;
            }
        }	
    }

    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public class MailboxHashtable : SerializableHashtable
    {
        public MailboxHashtable()
            : base()
        {
            typeOfKey = typeof(String);
            typeOfValue = typeof(BoardSharedStructures.MailboxMessage);
        }

        public virtual void Add(Guid key, BoardSharedStructures.MailboxMessage value)
        {
            if (this.data.ContainsKey(key.ToString()))
                this.data[key.ToString()] = value;
            else
                this.data.Add(key.ToString(), value);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.Xml.Serialization.XmlIgnore]
        [Obsolete("", true)]
        public bool ContainsImmediateResponseMessages
        {
            get { return false; }
            set { }
        }

        public virtual bool Contains(Guid key)
        {
            return this.data.Contains(key.ToString());
        }

        public virtual bool ContainsKey(Guid key)
        {
            return this.data.ContainsKey(key.ToString());
        }

        public virtual bool ContainsValue(BoardSharedStructures.MailboxMessage value)
        {
            return this.data.ContainsValue(value);
        }

        public virtual void Remove(Guid key)
        {
            this.data.Remove(key.ToString());
        }

        public virtual BoardSharedStructures.MailboxMessage this[Guid key]
        {
            get
            {
                return (BoardSharedStructures.MailboxMessage)this.data[key.ToString()];
            }
            set
            {
                this.data[key.ToString()] = value;
            }
        }
    }

    [Serializable]
    public class DrillDownHashtable : SerializableHashtable
    {

        public DrillDownHashtable()
            : base()
        {
			typeOfKey = typeof(String);
            typeOfValue = typeof(BoardSharedStructures.AbstractDrillDownAction);
        }

        public virtual void AddOrReplace(Int32 key, BoardSharedStructures.AbstractDrillDownAction value)
        {
            if (this.data.ContainsKey(key.ToString(CultureInfo.InvariantCulture)))
                this.data[key.ToString(CultureInfo.InvariantCulture)] = value;
            else
                this.data.Add(key.ToString(CultureInfo.InvariantCulture), value);
        }

        public virtual bool Contains(Int32 key)
        {
            return this.data.Contains(key.ToString(CultureInfo.InvariantCulture));
        }

        public virtual bool ContainsKey(Int32 key)
        {
            return this.data.ContainsKey(key.ToString(CultureInfo.InvariantCulture));
        }

        public virtual bool ContainsValue(BoardSharedStructures.AbstractDrillDownAction value)
        {
            return this.data.ContainsValue(value);
        }

        public virtual void Remove(Int32 key)
        {
            this.data.Remove(key.ToString(CultureInfo.InvariantCulture));
        }

        public virtual BoardSharedStructures.AbstractDrillDownAction this[Int32 key]
        {
            get
            {
                return (BoardSharedStructures.AbstractDrillDownAction)this.data[key.ToString(CultureInfo.InvariantCulture)];
            }
            set
            {
                this.data[key.ToString(CultureInfo.InvariantCulture)] = value;
            }
        }

        public virtual void AddOrReplace(Guid key, BoardSharedStructures.AbstractDrillDownAction value)
        {
            if (this.data.ContainsKey(key.ToString()))
                this.data[key.ToString()] = value;
            else
                this.data.Add(key.ToString(), value);
        }

        public virtual bool Contains(Guid key)
        {
            return this.data.Contains(key.ToString());
        }

        public virtual bool ContainsKey(Guid key)
        {
            return this.data.ContainsKey(key.ToString());
        }

        public virtual void Remove(Guid key)
        {
            this.data.Remove(key.ToString());
        }

        public virtual BoardSharedStructures.AbstractDrillDownAction this[Guid key]
        {
            get
            {
                return (BoardSharedStructures.AbstractDrillDownAction)this.data[key.ToString()];
            }
            set
            {
                this.data[key.ToString()] = value;
            }
        }
    }

    [Serializable]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public class GenericSerializableHashtableFast<TKey, TValue> : BoardSharedStructures.IServerActionResponse
    {
        private Dictionary<TKey, TValue> m_dataDictionary;

        #region properties

        [XmlIgnore]
        public Dictionary<TKey, TValue> data
        {
            get
            {
                if (m_dataDictionary == null)
                {
                    m_dataDictionary = new Dictionary<TKey, TValue>();
                }
                return m_dataDictionary;
            }
            set
            {
                m_dataDictionary = value;
            }
        }

        /// <summary>
        /// gets the keys of the hash table
        /// </summary>
        [XmlIgnore]
        public virtual System.Collections.ICollection Keys
        {
            get { return data.Keys; }
        }

        /// <summary>
        /// gets the values of the hash table
        /// </summary>
        [XmlIgnore]
        public System.Collections.ICollection Values
        {
            get { return data.Values; }
        }

        /// <summary>
        /// gets the count of the hash table
        /// </summary>
        [XmlIgnore]
        public int Count
        {
            get { return data.Count; }
        }

        private bool m_isCaseSensitive = true;

        // A DataContract serializer runs no constructor and sets DataValuesSerialize before IsCaseSensitive:
        // start case-sensitive, as the constructor does, so that no key is dropped before IsCaseSensitive comes.
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            m_isCaseSensitive = true;
        }

        // Null, the default comparer, unless the table is case-insensitive and its keys are strings.
        private IEqualityComparer<TKey> KeyComparer
        {
            get { return m_isCaseSensitive ? null : StringComparer.InvariantCultureIgnoreCase as IEqualityComparer<TKey>; }
        }

        [XmlAttribute]
        [DataMember]
        public bool IsCaseSensitive
        {
            get { return m_isCaseSensitive; }
            set
            {
                m_isCaseSensitive = value;
                var temp = data;
                m_dataDictionary = new Dictionary<TKey, TValue>(KeyComparer);

                foreach (var key in temp.Keys)
                {
                    data.Add(key, temp[key]);
                }
            }
        }
        #endregion

        [DataMember]
        [XmlElement]
        public TypedPair<TKey, TValue>[] DataValuesSerialize
        {
            get
            {
                if (m_dataDictionary == null)
                {
                    return null;
                }

                var tps = new TypedPair<TKey, TValue>[m_dataDictionary.Count];
                int i = 0;
                foreach (var dk in m_dataDictionary.Keys)
                {
                    tps[i] = new TypedPair<TKey, TValue>(dk, m_dataDictionary[dk]);
                    i++;
                }

                return tps;
            }
            set
            {
                if (value == null)
                {
                    m_dataDictionary = null;
                }
                else
                {
                    var deserializedDictionary = new Dictionary<TKey, TValue>(value.Length, KeyComparer);
                    foreach (var tp in value)
                    {
                        if (tp.First != null && !deserializedDictionary.ContainsKey(tp.First))
                        {
                            deserializedDictionary.Add(tp.First, tp.Second);
                        }
                    }

                    m_dataDictionary = deserializedDictionary;
                }

            }
        }

        public GenericSerializableHashtableFast()
            : base()
        {
            m_dataDictionary = new Dictionary<TKey, TValue>();
        }

        public GenericSerializableHashtableFast(bool caseSensitive)
        {
            IsCaseSensitive = caseSensitive;
        }

        /// <summary>
        /// Removes all elements from the hashtable.	
        /// </summary>
        public void Clear()
        {
            data.Clear();
        }
        /// <summary>
        /// Copies the elements of the System.Collections.Hashtable to an array, 
        /// starting at a particular System.Array index.	
        /// </summary>
        public void CopyTo(Array array, int arrayIndex)
        {
            ((System.Collections.ICollection)data).CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// Returns an IDictionaryEnumerator that iterates through the System.Collections.Hashtable.
        /// </summary>
        /// <returns>An System.Collections.IDictionaryEnumerator for the System.Collections.Hashtable.</returns>
        public System.Collections.IDictionaryEnumerator GetEnumerator()
        {
            return data.GetEnumerator();
        }
        /// <summary>
        /// Implements System.Runtime.Serialization.ISerializable and returns the data 
        /// needed to serialize the System.Collections.Hashtable instance.	
        /// </summary>
        /// <param name="info">A System.Runtime.Serialization.SerializationInfo object that contains the information required to serialize the System.Collections.Hashtable instance.</param>
        /// <param name="context">A System.Runtime.Serialization.StreamingContext object that contains the source and destination of the serialized stream associated with the System.Collections.Hashtable instance.</param>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            data.GetObjectData(info, context);
        }
        /// <summary>
        /// Adds an element with the specified key and value into the Hashtable.
        /// </summary>
        /// <param name="key">The key of the element to add.</param>
        /// <param name="value">The value of the element to add. The value can be null.</param>
        public void Add(TKey key, TValue value)
        {
            data.Add(key, value);
        }
        /// <summary>
        /// Adds an element with the specified key and value into this structure.
        /// Unlike Add, if the element already exists, with the given key, it will be replaced with the current value.
        /// </summary>
        /// <param name="key">The key of the element to add.</param>
        /// <param name="value">The value of the element to add. The value can be null.</param>
        public void AddOrReplace(TKey key, TValue value)
        {
            if (data.ContainsKey(key))
            {
                data.Remove(key);
            }

            data.Add(key, value);
        }
        /// <summary>
        /// Removes the element with the specified key from the System.Collections.Hashtable.
        /// </summary>
        /// <param name="key">The key of the element to remove.</param>
        /// <exception cref="T:System.ArgumentNullException">key is null.</exception>		
        public void Remove(TKey key)
        {
            data.Remove(key);
        }
        /// <summary>
        /// Determines whether the System.Collections.Hashtable contains a specific key.
        /// </summary>
        /// <param name="key">The key to locate in the System.Collections.Hashtable.</param>
        /// <returns>true if the System.Collections.Hashtable contains an element with the specified key; otherwise, false.</returns>		
        public bool Contains(TKey key)
        {
            return data.ContainsKey(key);
        }
        /// <summary>
        /// Determines whether the System.Collections.Hashtable contains a specific key.
        /// </summary>
        /// <param name="key">The key to locate in the System.Collections.Hashtable.</param>
        /// <returns>true if the System.Collections.Hashtable contains an element with the specified key; otherwise, false.</returns>		
        public bool ContainsKey(TKey key)
        {
            return data.ContainsKey(key);
        }
        /// <summary>
        /// Determines whether the System.Collections.Hashtable contains a specific value.
        /// </summary>
        /// <param name="value">The value to locate in the System.Collections.Hashtable. The value can be null.</param>
        /// <returns>true if the System.Collections.Hashtable contains an element with the specified value; otherwise, false.</returns>
        public bool ContainsValue(TValue value)
        {
            return data.ContainsValue(value);
        }
        /// <summary>
        /// Gets or sets the value associated with the specified key.
        /// </summary>
        /// <param name="key">The key whose value to get or set.</param>
        /// <returns>item with given key</returns>
        public virtual TValue this[TKey key]
        {
            get
            {
                if (!data.ContainsKey(key))
                    return default(TValue);
                return (TValue)data[key];
            }
            set
            {
                data[key] = value;
            }
        }

        /// <summary>
        /// Returns the first key corresponding to a given value in the hashtable. 
        /// </summary>
        /// <param name="value">value to search</param>
        /// <returns>the first key corresponding to the passed value or null if it's not found</returns>
        public TKey GetKey(TValue value)
        {
            foreach (var key in data.Keys)
            {
                if (object.Equals(data[key], value))
                {
                    return (TKey)key;
                }
            }

            return default(TKey);
        }
    }

    [Serializable]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public class GenericSerializableHashtable<TKey, TValue> : BoardSharedStructures.IServerActionResponse, IBoardHashtable<TKey, TValue>
    {
        #region properties

        private Hashtable m_data;
        [XmlIgnore]
        public Hashtable data
        {
            get
            {
                if (m_data != null)
                    return m_data;

                m_data = IsCaseSensitive ? new Hashtable() : new Hashtable(StringComparer.InvariantCultureIgnoreCase);
                
                return m_data;
            }
            set
            {
                m_data = value;
            }
        }

        /// <summary>
        /// gets the keys of the hash table
        /// </summary>
        [XmlIgnore]
        public virtual ICollection<TKey> Keys
        {
            get { var keys = new List<TKey>(data.Count); foreach (TKey key in data.Keys) keys.Add(key); return keys; }
        }

        ICollection IBoardHashtable<TKey, TValue>.Keys { get { return data.Keys; } }

        /// <summary>
        /// gets the values of the hash table
        /// </summary>
        [XmlIgnore]
        public System.Collections.ICollection Values
        {
            get { return data.Values; }
        }

        /// <summary>
        /// gets the count of the hash table
        /// </summary>
        [XmlIgnore]
        public int Count
        {
            get { return data.Count; }
        }

        private bool m_isCaseSensitive = true;

        // A DataContract serializer runs no constructor and sets DataValuesSerialize before IsCaseSensitive:
        // start case-sensitive, as the constructor does, so that no key is dropped before IsCaseSensitive comes.
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            m_isCaseSensitive = true;
        }

        [XmlAttribute]
        [DataMember]
        public bool IsCaseSensitive
        {
            get { return m_isCaseSensitive; }
            set
            {
                m_isCaseSensitive = value;
                var temp = data;
                data = IsCaseSensitive ? new Hashtable() : new Hashtable(StringComparer.InvariantCultureIgnoreCase);
                foreach (var key in temp.Keys)
                {
                    data.Add(key, temp[key]);
                }
            }
        }
        #endregion

        [DataMember]
        [XmlElement]
        public TypedPair<TKey, TValue>[] DataValuesSerialize
        {
            get
            {
                if (m_data == null)
                {
                    return null;
                }

                var tps = new TypedPair<TKey, TValue>[m_data.Count];
                int i = 0;
                foreach (TKey key in m_data.Keys)
                {
                    tps[i] = new TypedPair<TKey, TValue>(key, (TValue)m_data[key]);
                    i++;
                }

                return tps;
            }
            set
            {
                if (value == null)
                {
                    m_data = null;
                }
                else
                {
                    var deserializedHashtable = IsCaseSensitive ? new Hashtable(value.Length) : new Hashtable(value.Length, StringComparer.InvariantCultureIgnoreCase);
                    foreach (var tp in value)
                    {
                        if (tp.First != null && !deserializedHashtable.Contains(tp.First))
                        {
                            deserializedHashtable.Add(tp.First, tp.Second);
                        }
                    }

                    m_data = deserializedHashtable;
                }

            }
        }

        public GenericSerializableHashtable()
            : base()
        {
            m_data = new Hashtable();
        }

        public GenericSerializableHashtable(bool caseSensitive)
        {            
            IsCaseSensitive = caseSensitive;
        }

        /// <summary>
        /// Removes all elements from the hashtable.	
        /// </summary>
        public void Clear()
        {
            data.Clear();
        }
        /// <summary>
        /// Copies the elements of the System.Collections.Hashtable to an array, 
        /// starting at a particular System.Array index.	
        /// </summary>
        public void CopyTo(Array array, int arrayIndex)
        {
            data.CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// Returns an IDictionaryEnumerator that iterates through the System.Collections.Hashtable.
        /// </summary>
        /// <returns>An System.Collections.IDictionaryEnumerator for the System.Collections.Hashtable.</returns>
        public System.Collections.IDictionaryEnumerator GetEnumerator()
        {
            return data.GetEnumerator();
        }
        /// <summary>
        /// Implements System.Runtime.Serialization.ISerializable and returns the data 
        /// needed to serialize the System.Collections.Hashtable instance.	
        /// </summary>
        /// <param name="info">A System.Runtime.Serialization.SerializationInfo object that contains the information required to serialize the System.Collections.Hashtable instance.</param>
        /// <param name="context">A System.Runtime.Serialization.StreamingContext object that contains the source and destination of the serialized stream associated with the System.Collections.Hashtable instance.</param>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            data.GetObjectData(info, context);
        }
        /// <summary>
        /// Adds an element with the specified key and value into the Hashtable.
        /// </summary>
        /// <param name="key">The key of the element to add.</param>
        /// <param name="value">The value of the element to add. The value can be null.</param>
        public void Add(TKey key, TValue value)
        {
            data.Add(key, value);
        }
        /// <summary>
        /// Adds an element with the specified key and value into this structure.
        /// Unlike Add, if the element already exists, with the given key, it will be replaced with the current value.
        /// </summary>
        /// <param name="key">The key of the element to add.</param>
        /// <param name="value">The value of the element to add. The value can be null.</param>
        public void AddOrReplace(TKey key, TValue value)
        {
            if (data.ContainsKey(key))
            {
                data.Remove(key);
            }

            data.Add(key, value);
        }
        /// <summary>
        /// Removes the element with the specified key from the System.Collections.Hashtable.
        /// </summary>
        /// <param name="key">The key of the element to remove.</param>
        /// <exception cref="T:System.ArgumentNullException">key is null.</exception>		
        public void Remove(TKey key)
        {
            data.Remove(key);
        }
        /// <summary>
        /// Determines whether the System.Collections.Hashtable contains a specific key.
        /// </summary>
        /// <param name="key">The key to locate in the System.Collections.Hashtable.</param>
        /// <returns>true if the System.Collections.Hashtable contains an element with the specified key; otherwise, false.</returns>		
        public bool Contains(TKey key)
        {
            return data.Contains(key);
        }
        /// <summary>
        /// Determines whether the System.Collections.Hashtable contains a specific key.
        /// </summary>
        /// <param name="key">The key to locate in the System.Collections.Hashtable.</param>
        /// <returns>true if the System.Collections.Hashtable contains an element with the specified key; otherwise, false.</returns>		
        public bool ContainsKey(TKey key)
        {
            return data.ContainsKey(key);
        }
        /// <summary>
        /// Determines whether the System.Collections.Hashtable contains a specific value.
        /// </summary>
        /// <param name="value">The value to locate in the System.Collections.Hashtable. The value can be null.</param>
        /// <returns>true if the System.Collections.Hashtable contains an element with the specified value; otherwise, false.</returns>
        public bool ContainsValue(TValue value)
        {
            return data.ContainsValue(value);
        }
        /// <summary>
        /// Gets or sets the value associated with the specified key.
        /// </summary>
        /// <param name="key">The key whose value to get or set.</param>
        /// <returns>item with given key</returns>
        public virtual TValue this[TKey key]
        {
            get
            {
                if (data[key] == null)
                    return default(TValue);
                return (TValue)data[key];
            }
            set
            {
                data[key] = value;
            }
        }

        /// <summary>
        /// Returns the first key corresponding to a given value in the hashtable. 
        /// </summary>
        /// <param name="value">value to search</param>
        /// <returns>the first key corresponding to the passed value or null if it's not found</returns>
        public TKey GetKey(TValue value)
        {
            foreach (var key in data.Keys)
            {
                if (object.Equals(data[key], value))
                {
                    return (TKey)key;
                }
            }

            return default(TKey);
        }
    }

    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    public class TypedPair<TFirst, TSecond> : IEquatable< TypedPair<TFirst, TSecond> >
    {
        private TFirst m_first;
        private TSecond m_second;

        [DataMember]
        [XmlElement]
        public TFirst First
        {
            get { return m_first; }
            set { m_first = value; }
        }

        [XmlElement]
        [DataMember]
        public TSecond Second
        {
            get { return m_second; }
            set { m_second = value; }
        }

        public TypedPair() : base()
        {

        }

        public TypedPair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        /// <summary>
        /// Determines whether the current instance is equal to another instance of this type.
        /// </summary>
        /// <param name="other">An object to compare to the current object.</param>
        /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
        public bool Equals(TypedPair<TFirst, TSecond> other)
        {
            if (other == null)
                return false;

            return EqualityComparer<TFirst>.Default.Equals(First, other.First) && EqualityComparer<TSecond>.Default.Equals(Second, other.Second);
        }

        public override bool Equals(object obj)
        {
            var other = obj as TypedPair<TFirst, TSecond>;
            if (other == null)            
                return base.Equals(obj);
            
            return other.First.Equals(First) && other.Second.Equals(Second);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A System.Int32 containing the hash code for this instance.</returns>
        /// <exception cref="System.NullReferenceException">If m_first is null.</exception>
        public override int GetHashCode()
        {
            return (m_first.GetHashCode() << 5) + m_first.GetHashCode() ^
                (EqualityComparer<TSecond>.Default.Equals(m_second, default(TSecond)) ? 1 : m_second.GetHashCode()); 
        }
    }

    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    public struct TypedPairFast<TFirst, TSecond> : IEquatable< TypedPairFast<TFirst, TSecond> >
        where TFirst : IEquatable<TFirst> where TSecond : IEquatable<TSecond>
    {
        private TFirst m_first;
        private TSecond m_second;

        [DataMember]
        [XmlElement]
        public TFirst First
        {
            get { return m_first; }
            set { m_first = value; }
        }

        [DataMember]
        [XmlElement]
        public TSecond Second
        {
            get { return m_second; }
            set { m_second = value; }
        }

        public TypedPairFast(TFirst first, TSecond second)
        {
            m_first = first;
            m_second = second;
        }

        public override bool Equals(object obj)
        {
            if (obj is TypedPairFast<TFirst, TSecond>)
            {
                var other = (TypedPairFast<TFirst, TSecond>)obj;
                return this.Equals(other);
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return (m_first.GetHashCode() << 5) + m_first.GetHashCode() ^ m_second.GetHashCode();
        }

        public static bool operator ==(TypedPairFast<TFirst, TSecond> a, TypedPairFast<TFirst, TSecond> b)
        {
            if (ReferenceEquals(a, null))
            {
                return ReferenceEquals(b, null);
            }

            if (ReferenceEquals(b, null))
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(TypedPairFast<TFirst, TSecond> a, TypedPairFast<TFirst, TSecond> b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Determines whether the current instance is equal to another instance of this type.
        /// </summary>
        /// <param name="other">An object to compare to the current object.</param>
        /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
        public bool Equals(TypedPairFast<TFirst, TSecond> other)
        {
            if (this.First.Equals(other.First))
            {
                return this.Second.Equals(other.Second);
            } 
            return false;
        }
    }

    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public class ClientFiltersHashtable : SerializableHashtable
    {
        public ClientFiltersHashtable()
            : base()
        {
            typeOfKey = typeof(String);
            typeOfValue = typeof(Procedures.SerializableClientFilters);
        }

        public virtual void Add(String key, Procedures.SerializableClientFilters value)
        {
            if (this.data.ContainsKey(key))
                this.data[key] = value;
            else
                this.data.Add(key, value);
        }

        public virtual bool Contains(String key)
        {
            return this.data.Contains(key);
        }

        public virtual bool ContainsKey(String key)
        {
            return this.data.ContainsKey(key);
        }

        public virtual bool ContainsValue(Procedures.SerializableClientFilters value)
        {
            return this.data.ContainsValue(value);
        }

        public virtual void Remove(String key)
        {
            this.data.Remove(key);
        }

        public virtual Procedures.SerializableClientFilters this[String key]
        {
            get
            {
                return (Procedures.SerializableClientFilters)this.data[key];
            }
            set
            {
                this.data[key] = value;
            }
        }
    }

    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]    
    public class SelectHashtable : SerializableHashtable, 
        IBoardHashtable<string, BoardSharedStructures.UserSelectionList>
    {
        public SelectHashtable()
            : base()
        {
            typeOfKey = typeof(String);
            typeOfValue = typeof(BoardSharedStructures.UserSelectionList);
        }

        public virtual void Add(String key, BoardSharedStructures.UserSelectionList value)
        {
            if (this.data.ContainsKey(key))
                this.data[key] = value;
            else
                this.data.Add(key, value);
        }

        public virtual bool Contains(String key)
        {
            return this.data.Contains(key);
        }

        public virtual bool ContainsKey(String key)
        {
            return this.data.ContainsKey(key);
        }

        public virtual bool ContainsValue(BoardSharedStructures.UserSelectionList value)
        {
            return this.data.ContainsValue(value);
        }

        public virtual void Remove(String key)
        {
            if (this.data.ContainsKey(key))
                this.data.Remove(key);
        }

        public virtual BoardSharedStructures.UserSelectionList this[String key]
        {
            get
            {
                return (BoardSharedStructures.UserSelectionList)this.data[key];
            }
            set
            {
                this.data[key] = value;
            }
        }
    }

    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]    
    public class ServerSelectHashtable : SerializableHashtable
    {
        public ServerSelectHashtable()
            : base()
        {
            typeOfKey = typeof(String);
            typeOfValue = typeof(BoardSharedStructures.ServerSelectionList);
        }

        public virtual void Add(String key, BoardSharedStructures.ServerSelectionList value)
        {
            if (this.data.ContainsKey(key))
                this.data[key] = value;
            else
                this.data.Add(key, value);
        }

        public virtual bool Contains(String key)
        {
            return this.data.Contains(key);
        }

        public virtual bool ContainsKey(String key)
        {
            return this.data.ContainsKey(key);
        }

        public virtual bool ContainsValue(BoardSharedStructures.ServerSelectionList value)
        {
            return this.data.ContainsValue(value);
        }

        public virtual void Remove(String key)
        {
            this.data.Remove(key);
        }

        public virtual BoardSharedStructures.ServerSelectionList this[String key]
        {
            get
            {
                return (BoardSharedStructures.ServerSelectionList)this.data[key];
            }
            set
            {
                this.data[key] = value;
            }
        }
    }

    #endregion

    #endregion
}
