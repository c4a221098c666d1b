/*
 * Wraps a Dictionary so that every operation takes the same lock, allowing one instance to be
 * shared between threads. Lookups of a missing key return default(T) instead of throwing. Keys and
 * Values return copies taken under the lock, so callers can enumerate them while other threads
 * change the wrapper.
 */
using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    public class GenericDictionaryWrapper<K,T>
    {
        /// <summary>
        /// Subclasses that touch m_Dictionary directly must take this same lock to keep operations
        /// atomic.
        /// </summary>
        protected readonly Object myLock = new Object();
        protected Dictionary<K, T> m_Dictionary = new Dictionary<K, T>();

        /// <summary>
        /// An existing value is kept; a second PutIfAbsent for the same key has no effect.
        /// </summary>
        public void PutIfAbsent(K key, T dd)
        {
            lock (myLock)
            {
                if (!m_Dictionary.ContainsKey(key))
                {
                    m_Dictionary.Add(key, dd);
                }
            }
        }

        public void AddOrReplace(K key, T value)
        {
            lock (myLock)
            {
                if (m_Dictionary.ContainsKey(key))
                {
                    m_Dictionary.Remove(key);
                }

                m_Dictionary.Add(key, value);
            }
        }

        public T this[K key]
        {
            get
            {
                return Get(key);
            }
        }

        /// <summary>
        /// A missing key and a stored default value look the same: for int, both give 0.
        /// </summary>
        public T Get(K key)
        {
            lock (myLock)
            {
                if (m_Dictionary.ContainsKey(key))
                {
                    return m_Dictionary[key];
                }

                return default(T);
            }
        }

        public void Clear()
        {
            lock (myLock)
            {
                m_Dictionary.Clear();
            }
        }

        public void Remove(K key)
        {
            lock (myLock)
            {
                // Re-enters the lock through ContainsKey, which works because lock is reentrant on
                // the same thread.
                if (ContainsKey(key))
                {
                    m_Dictionary.Remove(key);
                }
            }
        }

        public Boolean ContainsKey(K key)
        {
            lock (myLock)
            {
                return m_Dictionary.ContainsKey(key);
            }
        }

        /// <summary>
        /// Returns whichever key the dictionary enumerates first, which is not guaranteed to be
        /// insertion order. An empty wrapper throws KeyNotFoundException after the lock is
        /// released.
        /// </summary>
        public K GetFirstKey()
        {
            lock (myLock)
            {
                if (m_Dictionary.Count > 0)
                {
                    foreach (K key in m_Dictionary.Keys)
                    {
                        return key;
                    }
                }
            }

            throw new KeyNotFoundException(BoardUtilities.Globalization.Localize.Me("The collection is empty."));
        }

        public ICollection<K> Keys
        {
            get
            {
                lock (myLock)
                {
                    return new List<K>(m_Dictionary.Keys);
                }
            }
        }

        public ICollection<T> Values {
            get
            {
                lock (myLock)
                {
                    return new List<T>(m_Dictionary.Values);
                }
            }
        }

        public int Count
        {
            get
            {
                lock (myLock)
                {
                    return m_Dictionary.Count;
                }
            }
        }
    }
}
