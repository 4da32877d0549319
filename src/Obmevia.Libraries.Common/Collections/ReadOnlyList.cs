/*
 * Takes a copy of the source when it is built, so later changes to the source don't show. Exposes
 * only reading by index, Count and enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Obmevia.Libraries.Common.Collections
{
    [Serializable]
    public class ReadOnlyList<T> : IReadOnlyList<T>
    {
        private readonly List<T> _list;

        public ReadOnlyList(IEnumerable<T> source)
        {
            // Enumerates the source once; a null source throws.
            _list = source.ToList();
        }

        public T this[int index]
        {
            get { return _list[index]; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
