using System;
using System.Collections.Generic;

namespace Vault.Render
{
    /// <summary>
    /// A small map kept sorted by key, so that two sets can be joined in one pass.
    /// </summary>
    public class SmallSet<K, V> where K : IComparable<K>
    {
        private List<K> keys = new List<K>();
        private List<V> values = new List<V>();

        public SmallSet() { }

        public SmallSet(SmallSet<K, V> set)
        {
            keys.AddRange(set.keys);
            values.AddRange(set.values);
        }

        public List<K> Keys { get { return keys; } }

        public List<V> Values { get { return values; } }

        /// <summary>
        /// Returns the index of key, or a negative number if it is not in the set.
        /// </summary>
        public int Find(K key)
        {
            return keys.BinarySearch(key);
        }

        /// <summary>
        /// Sets the value of key, adding the key if it is not in the set; returns its index.
        /// </summary>
        public int Insert(K key, V value)
        {
            int index = keys.BinarySearch(key);
            if (index >= 0)
            {
                values[index] = value;
                return index;
            }
            index = ~index;
            keys.Insert(index, key);
            values.Insert(index, value);
            return index;
        }

        /// <summary>
        /// Calls action with this set's value and the other set's value of every key the two sets share.
        /// </summary>
        public void Union<W>(SmallSet<K, W> other, Action<V, W> action)
        {
            int i = 0, j = 0;
            while (i < keys.Count && j < other.keys.Count)
            {
                int c = keys[i].CompareTo(other.keys[j]);
                if (c < 0)
                {
                    ++i;
                }
                else if (c > 0)
                {
                    ++j;
                }
                else
                {
                    action(values[i++], other.values[j++]);
                }
            }
        }
    }
}
