/*
 * A leaf node for a grid tree. It reports a fixed depth, no children and always enabled, and its
 * only tool is the behavior passed in at construction. Each node has its own id and layout engine.
 */
using System;
using System.Collections.Generic;
using BRASATRA.ObjectModel;

using s4dtd;

namespace Licensing
{
	internal class TreeNode2 : IGridNode
	{
		private readonly ICellBehavior parent;
		private readonly int depth;
		private readonly EventRunner.ObjectId metadata = new EventRunner.ObjectId ();
		private readonly Paths.LayoutEngine store = new Paths.LayoutEngine ();

		public TreeNode2 (int nodeDepth, ICellBehavior parentBehavior) {
			depth = nodeDepth;
			parent = parentBehavior;
		}

		/// <summary>
		/// Every instance returns the same static empty list.
		/// </summary>
		public ICollection<IGridNode> Children {
			get {
				return noChildren;
			}
		}

		public Paths.LayoutEngine Layout {
			get {
				return store;
			}
		}

		/// <summary>
		/// A new one-item list is built on each read, so callers can't change the node's tools
		/// through it.
		/// </summary>
		public ICollection<ICellBehavior> Tools {
			get {
				return new List<ICellBehavior> {
					parent
				};
			}
		}

		public bool IsEnabled {
			get {
				return true;
			}
		}

		public EventRunner.ObjectId Id {
			get {
				return metadata;
			}
		}

		public int Level {
			get {
				return depth;
			}
		}

		private static readonly List<IGridNode> noChildren = new List<IGridNode> ();

		public event Action<IGridNode, ICollection<IGridNode>> ChildrenAdded;
		public event Action<IGridNode, ICollection<IGridNode>> ChildrenRemoved;
		public event Action<IGridNode> Changed;
		public event Action<IGridNode> ToolsChanged;
		public event Action<IGridNode> EnabledChanged;

		public event Action<IGridNode> LevelChanged;

		public event Action<IGridNode> Updated;
	}
}
