/*
 * Wraps a private SortedDictionary copy of the dictionary it is given and exposes its count, keys,
 * values, lookup and enumeration. The indexer can still add or replace entries in that copy, but
 * never in the caller's dictionary.
 */
using System.Collections.Generic;
using System.Collections;

namespace BoardSharedStructures.Utilities.Collections
{
    public class ReadOnlyDictionary<TKey, TValue>
    {
        readonly SortedDictionary<TKey, TValue> dictionary;

        public ReadOnlyDictionary(SortedDictionary<TKey, TValue> d)
        {
            // Copies every entry from d, so later changes to d are not seen here. The copy uses
            // the default key comparer rather than d's, and a null d throws.
            this.dictionary = new SortedDictionary<TKey, TValue>((IDictionary<TKey, TValue>)d);
        }

        public int Count
        {
            get { return dictionary.Count; }
        }

        public SortedDictionary<TKey, TValue>.KeyCollection Keys
        {
            get { return dictionary.Keys; }
        }

        public SortedDictionary<TKey, TValue>.Enumerator GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }

        public SortedDictionary<TKey, TValue>.ValueCollection Values
        {
            get { return dictionary.Values; }
        }

        public TValue this[TKey key]
        {
            get
            {
                return dictionary[key];
            }
            set
            {
                dictionary[key] = value;
            }
        }

        public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }
    }
    
}//namespace
