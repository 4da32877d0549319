/*
 * Keeps every key twice: in a Dictionary for lookup and in a List for order. Each change updates
 * both, so they always hold the same keys. Positional access goes through the list to the
 * dictionary. Enumeration, Values and CopyTo all follow list order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Obmevia.Libraries.Common.Collections
{
    /// <summary>
    /// A dictionary that keeps its keys in the order they were added, and can be indexed by position.
    /// </summary>
    [Serializable]
    public class OrderedDictionary<TKey, TValue> : IOrderedDictionary<TKey, TValue>
    {
        /// <summary>
        /// Lookup by key, and the only place the values are stored.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _dict = new Dictionary<TKey, TValue>();
        /// <summary>
        /// Keys in order, the same set as the dictionary's keys.
        /// </summary>
        private readonly List<TKey> _keys = new List<TKey>();

        /// <summary>
        /// Appends the key and returns its position; on an empty dictionary that is 0.
        /// </summary>
        public int Add(TKey key, TValue value)
        {
            Insert(_keys.Count, key, value);
            return _keys.Count - 1;
        }

        void IDictionary<TKey, TValue>.Add(TKey key, TValue value)
        {
            Add(key, value);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        /// <summary>
        /// index may equal Count, which appends. With keys [a, b], Insert(1, c) gives [a, c, b] and
        /// Insert(2, c) appends, while 3 throws. The dictionary is filled first, so a duplicate or
        /// null key throws before the list changes.
        /// </summary>
        public void Insert(int index, TKey key, TValue value)
        {
            if (index < 0 || index > _keys.Count) throw new ArgumentOutOfRangeException("index");
            _dict.Add(key, value);
            _keys.Insert(index, key);
        }

        public void RemoveAt(int index)
        {
            // Reading _keys[index] first means a bad index throws before anything is removed.
            _dict.Remove(_keys[index]);
            _keys.RemoveAt(index);
        }

        public bool Remove(TKey key)
        {
            if (!_dict.Remove(key)) return false;
            // Linear search over the list, done only after the dictionary has confirmed the key.
            _keys.Remove(key);
            return true;
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes only when both the key and the value match.
            return ((ICollection<KeyValuePair<TKey, TValue>>)this).Contains(item) && Remove(item.Key);
        }

        public void Clear()
        {
            _dict.Clear();
            _keys.Clear();
        }

        public bool ContainsKey(TKey key)
        {
            return _dict.ContainsKey(key);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            // Uses the dictionary's pair check, so a matching key with a different value is not
            // contained.
            return ((ICollection<KeyValuePair<TKey, TValue>>)_dict).Contains(item);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return _dict.TryGetValue(key, out value);
        }

        public TValue this[int index]
        {
            get { return _dict[_keys[index]]; }
            set { _dict[_keys[index]] = value; }
        }

        public TValue this[TKey key]
        {
            get { return _dict[key]; }
            set
            {
                // A new key goes to the end; an existing key keeps its position and only its value
                // changes.
                if (!_dict.ContainsKey(key)) _keys.Add(key);
                _dict[key] = value;
            }
        }

        public ICollection<TKey> Keys
        {
            // A read-only view over the live list, so it shows later changes.
            get { return _keys.AsReadOnly(); }
        }

        public ICollection<TValue> Values
        {
            // Built fresh on each call, so later changes don't show in the result.
            get { return _keys.Select(key => _dict[key]).ToList().AsReadOnly(); }
        }

        public int Count
        {
            get { return _keys.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            this.ToList().CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Yields pairs lazily in list order; adding or removing keys during enumeration makes
            // the list's enumerator throw.
            return _keys.Select(key => new KeyValuePair<TKey, TValue>(key, _dict[key])).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class OrderedDictionaryExtensions
    {
        /// <summary>
        /// Keeps the source's order; a repeated key throws from Add.
        /// </summary>
        public static OrderedDictionary<TKey, TValue> ToOrderedDictionary<TSource, TKey, TValue>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector)
        {
            var result = new OrderedDictionary<TKey, TValue>();
            foreach (var item in source)
            {
                result.Add(keySelector(item), valueSelector(item));
            }
            return result;
        }
    }
}
