using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Obmevia.Libraries.Common.Collections
{
	/// <summary>
	/// 表示一个树型结构的节点.
	/// </summary>
	/// <typeparam name="T">节点的内容类型.</typeparam>
	[Serializable]
	public class NodeTree<T>
	{
		#region 构造器和私有字段

		private readonly NodeTreeCollection<T> _nodes;

		/// <summary>
		/// 初始化一个NodeTree类的实例.
		/// </summary>
		public NodeTree()
		{
			_nodes = new NodeTreeCollection<T>(this);
			// -1 marks a node that no parented collection holds; the collection sets the real
			// index on insert.
			Index = -1;
		}

		/// <summary>
		/// 初始化一个NodeTree类的实例,并指定节点的内容.
		/// </summary>
		/// <param name="value">节点的内容.</param>
		public NodeTree(T value)
			: this()
		{
			Value = value;
		}

		#endregion

		#region 成员
		/// <summary>
		/// 获取或设置节点的内容.
		/// </summary>
		public T Value { get; set; }

		/// <summary>
		/// 获取父节点.
		/// </summary>
		/// <remarks>根节点的父节点为null.</remarks>
		public NodeTree<T> Parent { get; internal set;}

		/// <summary>
		/// 获取当前节点在它的父节点中对应的索引.
		/// </summary>
		/// <remarks>根节点的索引值为-1.</remarks>
		public int Index { get; internal set; }

		/// <summary>
		/// 获取当前节点的前一个子节点.
		/// </summary>
		/// <remarks>没有前一个子节点时返回null.</remarks>
		public NodeTree<T> PrevNode
		{
			get
			{
				if (Parent == null)
					return null;
				// Relies on NodeTreeCollection keeping Index current; a stale index would return
				// the wrong sibling.
				return (Index == 0) ? null : Parent.Nodes[Index - 1];
			}
		}

		/// <summary>
		/// 获取当前节点的后一个子节点.
		/// </summary>
		/// <remarks>没有后一个子节点时返回null.</remarks>
		public NodeTree<T> NextNode
		{
			get
			{
				if (Parent == null)
					return null;
				return (Index < Parent.Nodes.Count - 1) ? Parent.Nodes[Index + 1] : null;
			}
		}

		/// <summary>
		/// 获取子节点集合.
		/// </summary>
		public NodeTreeCollection<T> Nodes
		{
			get{return _nodes;}
		}

		/// <summary>
		/// 获取当前节点对应的深度,根节点的深度是0,以此类推.
		/// </summary>
		public int Depth
		{
			get
			{
				// Walks up to the root on every call, so the cost grows with depth.
				return Parent == null ? 0 : Parent.Depth + 1;
			}
		}
		#endregion

		#region 方法

		/// <summary>
		/// 当前节点和所有的子节点(深度优先遍历)
		/// </summary>
		public IEnumerable<NodeTree<T>> GetAllNodes()
		{
			// Pre-order and lazy: this node first, then each child's subtree in turn. Changing a
			// child list while enumerating throws.
			yield return this;
			foreach (var child in GetAllChildNodes())
			{
				yield return child;
			}
		}

		/// <summary>
		/// 所有的子节点(深度优先遍历)
		/// </summary>
		public IEnumerable<NodeTree<T>> GetAllChildNodes()
		{
			return this.Nodes.SelectMany(node => node.GetAllNodes());
		}

		/// <summary>
		/// 返回当前节点的文本表示:当前节点的深度个空格加上当前节点对应的值.
		/// </summary>
		public override string ToString()
		{
			// For example, depth 2 and value x give "  x"; a null value gives only the spaces.
			return new string(' ', Depth) + Value;
		}
		#endregion
	}
}
