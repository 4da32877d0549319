/*
 * Turns a flat sequence into a forest of NodeTree roots, using a predicate that says whether the
 * first item is a child of the second. Build makes repeated passes over the list. Items with no
 * parent become roots, items whose parent is already placed are attached under it, and the rest
 * wait for a later pass. Passes stop when one adds nothing, so items whose parent chain never
 * reaches a root are left out. The result is computed once and cached.
 */
using System;
using System.Collections.Generic;

namespace Obmevia.Libraries.Common.Collections
{
    public class NodeTreeBuilder<T>
    {
        private readonly Func<T, T, bool> _isChildAndParent;
        private bool _built;
        private readonly List<T> _list;
        /// <summary>
        /// Maps a list position to the node created for it, and records which items are already
        /// placed.
        /// </summary>
        private readonly Dictionary<int, NodeTree<T>> _map = new Dictionary<int, NodeTree<T>>();
        private readonly List<NodeTree<T>> _result = new List<NodeTree<T>>();

        /// <summary>
        /// Starts at -1 so the first pass runs even though the map is empty.
        /// </summary>
        private int _countOfLastTime = -1;

        public NodeTreeBuilder(IEnumerable<T> source, Func<T, T, bool> isChildAndParent)
        {
            _isChildAndParent = isChildAndParent;
            _list = source.AsList();
        }

        public IEnumerable<NodeTree<T>> Build()
        {
            if (!_built)
            {
                _built = true;

                // A pass that places no new item leaves the count unchanged, which ends the loop.
                while (_map.Count > _countOfLastTime)
                {
                    _countOfLastTime = _map.Count;
                    for (var i = 0; i < _list.Count; i++)
                    {
                        if (_map.ContainsKey(i)) continue;

                        var item = _list[i];
                        // Only the first item that matches as a parent is used, even when several
                        // match.
                        var index = _list.FindIndex(x => _isChildAndParent(item, x));
                        if (index < 0)
                        {
                            var node = new NodeTree<T>(item);
                            _result.Add(node);
                            _map.Add(i, node);
                        }
                        else if (_map.ContainsKey(index))
                        {
                            var parent = _map[index];
                            var node = parent.Nodes.Add(item);
                            _map[i] = node;
                        }
                    }
                }
            }

            return _result;
        }
    }
}
