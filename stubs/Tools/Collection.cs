// Stand-in for the frame's tools library: a dictionary keyed by two keys.
using System;
using System.Collections.Generic;

namespace Tools.Collection
{
    /// <summary>Values addressed by a pair of keys; Values lists them in the order they were added.</summary>
    public class DoubleDictionnary<TKey1, TKey2, TValue>
    {
        private readonly Dictionary<Tuple<TKey1, TKey2>, TValue> items = new Dictionary<Tuple<TKey1, TKey2>, TValue>();

        /// <summary>Adds a value; a pair of keys already present throws ArgumentException.</summary>
        public void Add(TKey1 key1, TKey2 key2, TValue value)
        {
            items.Add(Tuple.Create(key1, key2), value);
        }

        public bool ContainsKeys(TKey1 key1, TKey2 key2)
        {
            return items.ContainsKey(Tuple.Create(key1, key2));
        }

        public TValue this[TKey1 key1, TKey2 key2]
        {
            get { return items[Tuple.Create(key1, key2)]; }
        }

        public IEnumerable<TValue> Values
        {
            get { return items.Values; }
        }
    }
}
