/*
 * A string-keyed associative array that wraps a Dictionary and compares keys with ordinal
 * comparison unless the caller supplies a comparer. Its indexer, Add, Remove, Contains,
 * TryGetValue and Count pass straight to that dictionary. Serialization writes only the inner
 * dictionary and rebuilds through the items constructor, so a custom comparer does not survive a
 * round trip. Enumeration yields keys only, not key/value pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obmevia.Libraries.Common.Serialization;

namespace Obmevia.Libraries.Common.Collections
{
    [Serializable]
    public class AA<T> : IAssociativeArray<T>
    {
        public AA() : this(null, null) { }
        public AA(IEqualityComparer<string> comparer) : this(null, comparer) { }
        public AA(IDictionary<string, T> items) : this(items, null) { }
        public AA(IDictionary<string, T> items, IEqualityComparer<string> comparer)
        {
            // A null comparer falls back to ordinal, which is case-sensitive, so "Key" and "key"
            // are different entries.
            var c = comparer ?? StringComparer.Ordinal;
            // The dictionary is built from a copy of the supplied items, so later changes to the
            // caller's dictionary do not show here.
            _dict = items != null ? new Dictionary<string, T>(items, c) : new Dictionary<string, T>(c);
        }

        [SerializeFake]
        private static object SerializeFake(AA<T> item)
        {
            return item._dict;
        }

        [SerializeConstructor]
        private static AA<T> SerializeConstructor(IDictionary<string, T> items)
        {
            return new AA<T>(items);
        }

        private readonly Dictionary<string, T> _dict;

        public IEnumerator<string> GetEnumerator()
        {
            // The keys are copied into a list first, so the caller may add or remove entries while
            // enumerating without invalidating the loop.
            return _dict.Keys.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public T this[string key]
        {
            get
            {
                return _dict[key];
            }
            set
            {
                _dict[key] = value;
            }
        }

        public void Add(string key, T value)
        {
            _dict.Add(key, value);
        }

        public bool Remove(string key)
        {
            return _dict.Remove(key);
        }

        public bool Contains(string key)
        {
            return _dict.ContainsKey(key);
        }

        public bool TryGetValue(string key, out T value)
        {
            return _dict.TryGetValue(key, out value);
        }

        public int Count
        {
            get { return _dict.Count; }
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append("{");
            foreach (var pair in _dict)
            {
                builder.AppendFormat("{0}: {1}, ", pair.Key, pair.Value);
            }

            // This drops the trailing ", " only when at least one pair was written. An empty array
            // has length 1 and prints "{}", while one pair "a"→1 prints "{a: 1}".
            if (builder.Length > 1) builder.Length -= 2;

            builder.Append("}");
            return builder.ToString();
        }
    }
}
