/*
 * Declares a covariant sequence that can be read by index and has a known count.
 */
using System.Collections.Generic;

namespace Obmevia.Libraries.Common.Collections
{
    public interface IReadOnlyList<out T> : IEnumerable<T>
    {
        T this[int index] { get; }
        int Count { get; }
    }
}
