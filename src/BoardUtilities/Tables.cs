/*
 * Typed wrappers over the base SerializableHashtable's data store, each turning its own key type
 * into a string before any read or write. Guid keys use Guid.ToString(), and int keys use the
 * invariant culture, so a key written by Add is found again by ContainsKey, Remove and the indexer
 * of the same class. Add never throws on a duplicate key; it overwrites the existing value
 * instead. Each constructor records string as the key type, and the value type, on the base.
 * DeepestEntityHashtable also converts to and from a nested generic table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BoardSharedStructures.Json;

namespace BoardUtilities
{
    [Serializable]
    [System.Runtime.Serialization.DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class GuidBAHashtable : SerializableHashtable
    {
        #region Collection Accessor

        /// <summary>
        /// The default Guid.ToString() form, hyphenated and lowercase, is the real key, so callers
        /// reading data directly must use that same form.
        /// </summary>
        public virtual void Add(Guid key, BoardSharedStructures.BlockAppearance value)
        {
            if (data.ContainsKey(key.ToString()))
            {
                data[key.ToString()] = value;
            }
            else
            {
                data.Add(key.ToString(), value);
            }
        }

        /// <summary>
        /// Same test as ContainsKey, made through the store's Contains.
        /// </summary>
        public virtual bool Contains(Guid key) 
        {
            return data.Contains(key.ToString());
        }

        public virtual bool ContainsKey(Guid key)
        {
            return data.ContainsKey(key.ToString());
        }

        public virtual bool ContainsValue(BoardSharedStructures.BlockAppearance value)
        {
            return data.ContainsValue(value);
        }


        public virtual void Remove(Guid key)
        {
            data.Remove(key.ToString());
        }

		#endregion

		#region Public Indexer Property

		/// <summary>
		/// The getter casts the stored object back to BlockAppearance; the setter adds or replaces,
		/// like Add.
		/// </summary>
		public virtual BoardSharedStructures.BlockAppearance this[Guid key] 
        {
            get 
            {
                return (BoardSharedStructures.BlockAppearance)data[key.ToString()];
            }
            set 
            {
                data[key.ToString()] = value;
            }
        }

		#endregion

		public GuidBAHashtable() : base()
        {
            typeOfKey = typeof(string);
            typeOfValue = typeof(BoardSharedStructures.BlockAppearance);
        }
    }

    [Serializable]
    [System.Runtime.Serialization.DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class GuidDoubleHashtable : SerializableHashtable
    {
        #region Collection Accessor

        /// <summary>
        /// Overwrites an existing key instead of throwing, as in the other tables here.
        /// </summary>
        public virtual void Add(Guid key, double value)
        {
            if (data.ContainsKey(key.ToString()))
            {
                data[key.ToString()] = value;
            }
            else
            {
                data.Add(key.ToString(), value);
            }
        }

        public virtual bool Contains(Guid key)
        {
            return data.Contains(key.ToString());
        }

        public virtual bool ContainsKey(Guid key)
        {
            return data.ContainsKey(key.ToString());
        }

        /// <summary>
        /// Stored doubles are boxed, so only an exactly equal value matches.
        /// </summary>
        public virtual bool ContainsValue(double value)
        {
            return data.ContainsValue(value);
        }


        public virtual void Remove(Guid key)
        {
            data.Remove(key.ToString());
        }

        #endregion

        #region Public Indexer Property

        public virtual double this[Guid key]
        {
            get
            {
                return (double)data[key.ToString()];
            }
            set
            {
                data[key.ToString()] = value;
            }
        }

        #endregion

        public GuidDoubleHashtable()
            : base()
        {
            typeOfKey = typeof(string);
            typeOfValue = typeof(double);
        }
    }

    [Serializable]
    public class DeepestEntityHashtable : SerializableHashtable
    {
        #region Collection Accessor

        /// <summary>
        /// Invariant culture keeps the key text the same under any current culture, e.g. 42 is
        /// stored as "42" and -3 as "-3".
        /// </summary>
        public virtual void Add(int key, IntStringHashtable value)
        {
            if (data.ContainsKey(key.ToString(CultureInfo.InvariantCulture)))
            {
                data[key.ToString(CultureInfo.InvariantCulture)] = value;
            }
            else
            {
                data.Add(key.ToString(CultureInfo.InvariantCulture), value);
            }
        }

        public virtual bool Contains(int key)
        {
            return data.Contains(key.ToString(CultureInfo.InvariantCulture));
        }

        public virtual bool ContainsKey(int key)
        {
            return data.ContainsKey(key.ToString(CultureInfo.InvariantCulture));
        }

        public virtual bool ContainsValue(IntStringHashtable value)
        {
            return data.ContainsValue(value);
        }


        public virtual void Remove(int key)
        {
            data.Remove(key.ToString(CultureInfo.InvariantCulture));
        }

        #endregion

        #region Public Indexer Property

        public IntStringHashtable this[int key]
        {
            get
            {
                return (IntStringHashtable)data[key.ToString(CultureInfo.InvariantCulture)];
            }
            set
            {
                data[key.ToString(CultureInfo.InvariantCulture)] = value;
            }
        }

        #endregion

        public DeepestEntityHashtable()
            : base()
        {
            typeOfKey = typeof(string);
            typeOfValue = typeof(IntStringHashtable);
        }

		/// <summary>
		/// Copies each outer key and each inner entry into new generic tables, keeping the keys in
		/// their stored string form and casting inner values to string.
		/// </summary>
		public GenericSerializableHashtable<string, GenericSerializableHashtable<string, string>> ToGenericSerializableHashtable()
		{
			GenericSerializableHashtable<string, GenericSerializableHashtable<string, string>> res = new GenericSerializableHashtable<string, GenericSerializableHashtable<string, string>>();
			foreach (string key in Keys)
			{
				res.Add(key, new GenericSerializableHashtable<string, string>());
				foreach (string innerKey in ((IntStringHashtable)data[key]).Keys)
				{
					res[key].Add(innerKey, (string)((IntStringHashtable) data[key]).data[innerKey]);
				}
			}
			return res;
		}

		/// <summary>
		/// A null source gives an empty table. Entries go straight into data with the string keys
		/// as given, bypassing the int conversion done by Add.
		/// </summary>
		public static DeepestEntityHashtable FromGenericSerializableHashtable(GenericSerializableHashtable<string, GenericSerializableHashtable<string, string>> source)
		{
			DeepestEntityHashtable res = new DeepestEntityHashtable();
			if (source == null) return res;
			foreach (string key in source.Keys)
			{
				IntStringHashtable val = new IntStringHashtable();
				foreach (string innerKey in source[key].Keys)
				{
					val.data.Add(innerKey, source[key][innerKey]);
				}
				res.data.Add(key, val);
			}
			return res;
		}
	}

    [Serializable]
    [System.Runtime.Serialization.DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class IntStringHashtable : SerializableHashtable
    {
        #region Collection Accessor

        /// <summary>
        /// E.g. Add(5, "a") then Add(5, "b") leaves one entry under "5" with value "b".
        /// </summary>
        public virtual void Add(int key, string value)
        {
            if (data.ContainsKey(key.ToString(CultureInfo.InvariantCulture)))
            {
                data[key.ToString(CultureInfo.InvariantCulture)] = value;
            }
            else
            {
                data.Add(key.ToString(CultureInfo.InvariantCulture), value);
            }
        }

        public virtual bool Contains(int key)
        {
            return data.Contains(key.ToString(CultureInfo.InvariantCulture));
        }

        public virtual bool ContainsKey(int key)
        {
            return data.ContainsKey(key.ToString(CultureInfo.InvariantCulture));
        }

        public virtual bool ContainsValue(string value)
        {
            return data.ContainsValue(value);
        }


        public virtual void Remove(int key)
        {
            data.Remove(key.ToString(CultureInfo.InvariantCulture));
        }

        #endregion

        #region Public Indexer Property

        public virtual string this[int key]
        {
            get
            {
                return (string)data[key.ToString(CultureInfo.InvariantCulture)];
            }
            set
            {
                data[key.ToString(CultureInfo.InvariantCulture)] = value;
            }
        }

        #endregion

        public IntStringHashtable()
            : base()
        {
            typeOfKey = typeof(string);
            typeOfValue = typeof(string);
        }
    
    }

    [Serializable]
    public class StringStringHashtable : SerializableHashtable
    {
        #region Collection Accessor

        /// <summary>
        /// Keys are used exactly as given, so this table has no key conversion step.
        /// </summary>
        public virtual void Add(string key, string value)
        {
            if (data.ContainsKey(key))
            {
                data[key] = value;
            }
            else
            {
                data.Add(key, value);
            }
        }

        public virtual bool Contains(string key)
        {
            return data.Contains(key);
        }

        public virtual bool ContainsKey(string key)
        {
            return data.ContainsKey(key);
        }

        public virtual bool ContainsValue(string value)
        {
            return data.ContainsValue(value);
        }


        public virtual void Remove(string key)
        {
            data.Remove(key);
        }

        #endregion

        #region Public Indexer Property

        public virtual string this[string key]
        {
            get
            {
                return (string)data[key];
            }
            set
            {
                data[key] = value;
            }
        }

        #endregion

        public StringStringHashtable()
            : base()
        {
            typeOfKey = typeof(string);
            typeOfValue = typeof(string);
        }
    }
}
