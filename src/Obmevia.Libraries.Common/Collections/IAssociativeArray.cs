/*
 * Declares a string-keyed collection of values that enumerates its keys and supports adding,
 * removing, membership tests and try-get lookup.
 */
using System.Collections.Generic;

namespace Obmevia.Libraries.Common.Collections
{
    public interface IAssociativeArray<T> : IEnumerable<string>
    {
        T this[string key] { get; set; }
        void Add(string key, T value);
        bool Remove(string key);
        bool Contains(string key);
        bool TryGetValue(string key, out T value);

        int Count { get; }
    }
}
