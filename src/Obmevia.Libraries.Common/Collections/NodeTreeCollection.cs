/*
 * An ordered list of NodeTree children that keeps each node's Parent and Index in step with its
 * position. A collection created with an owning node stamps that node as Parent on every inserted
 * item and renumbers from the changed position on. A collection with no owner, from the public
 * constructor, leaves Parent null and Index -1 on its items. Every Add path goes through Insert
 * and every removal path goes through RemoveAt, so this bookkeeping lives in those two methods and
 * in the indexer setter.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Obmevia.Libraries.Common.Collections
{
    [Serializable]
    public class NodeTreeCollection<T> : IList<NodeTree<T>>
    {
        /// <summary>
        /// The node that owns this list, or null for a free-standing collection such as a forest of
        /// roots.
        /// </summary>
        private readonly NodeTree<T> _parent;
        private readonly List<NodeTree<T>> _list = new List<NodeTree<T>>();

        public NodeTreeCollection()
        {
        }

        internal NodeTreeCollection(NodeTree<T> parent)
        {
            _parent = parent;
        }

        public IEnumerator<NodeTree<T>> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public NodeTree<T> Add(T value)
        {
            var node = new NodeTree<T>(value);
            Add(node);
            return node;
        }

        /// <summary>
        /// Adding goes through Insert at the end, so the Parent and Index stamping is the same as
        /// for Insert.
        /// </summary>
        public void Add(NodeTree<T> item)
        {
            Insert(_list.Count, item);
        }

        public void AddRange(IEnumerable<NodeTree<T>> nodes)
        {
            foreach (var item in nodes)
            {
                Add(item);
            }
        }

        public void Clear()
        {
            // Removing from the end means RemoveAt has nothing after the removed slot to renumber,
            // and every node still gets detached.
            for (var i = _list.Count - 1; i >= 0; i--)
            {
                RemoveAt(i);
            }
        }

        public bool Contains(NodeTree<T> item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(NodeTree<T>[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public bool Remove(NodeTree<T> item)
        {
            var index = IndexOf(item);
            if (index < 0) return false;
            RemoveAt(index);
            return true;
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public int IndexOf(NodeTree<T> item)
        {
            return _list.IndexOf(item);
        }

        public void Insert(int index, NodeTree<T> item)
        {
            _list.Insert(index, item);
            if (_parent != null)
            {
                item.Parent = _parent;
                // The items from the insert point on have shifted by one. For example, inserting
                // at 1 into [a,b] gives b the Index 2.
                IndexFrom(index);
            }
            else
            {
                item.Parent = null;
                item.Index = -1;
            }
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= _list.Count) throw new ArgumentOutOfRangeException("index");

            var item = _list[index];
            _list.RemoveAt(index);
            // A removed node is detached whether or not this list has an owner.
            item.Parent = null;
            item.Index = -1;
            if (_parent != null)
            {
                // The nodes after the gap move down one place and take their new positions as
                // Index.
                IndexFrom(index);
            }
        }

        private void IndexFrom(int index)
        {
            for (var i = index; i < _list.Count; i++)
            {
                _list[i].Index = i;
            }
        }

        public NodeTree<T> this[int index]
        {
            get { return _list[index]; }
            set
            {
                // The replaced node is detached, and the new node takes over the same slot and
                // Index.
                var old = _list[index];
                _list[index] = value;
                old.Parent = null;
                old.Index = -1;
                if (_parent != null)
                {
                    value.Parent = _parent;
                    value.Index = index;
                }
                else
                {
                    value.Parent = null;
                    value.Index = -1;
                }
            }
        }
    }
}
