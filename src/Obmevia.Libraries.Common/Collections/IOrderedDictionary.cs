/*
 * Extends a dictionary with positional access, so entries can be added, inserted, read or removed
 * by index.
 */
using System.Collections.Generic;

namespace Obmevia.Libraries.Common.Collections
{
    public interface IOrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        int Add(TKey key, TValue value);
        void Insert(int index, TKey key, TValue value);
        void RemoveAt(int index);

        TValue this[int index] { get; set; }
    }
}
