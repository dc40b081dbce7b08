using System;
using System.Collections.Generic;
using BRASATRA.ObjectModel;

using s4dtd;

namespace Licensing
{
	/// <summary>
	/// Leaf grid node with a single parent. It reports itself as expandable but always returns a
	/// shared empty children list. None of its events are raised here.
	/// </summary>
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
		/// This list is shared by every instance, so callers must not add to it.
		/// </summary>
		public ICollection<IGridNode> Children {
			get {
				return noChildren;
			}
		}

		public Paths.LayoutEngine Store {
			get {
				return store;
			}
		}

		/// <summary>
		/// Returns a new one-element list on each call, so changes to it are not kept.
		/// </summary>
		public ICollection<ICellBehavior> Parents {
			get {
				return new List<ICellBehavior> {
					parent
				};
			}
		}

		public bool IsExpandable {
			get {
				return true;
			}
		}

		public EventRunner.ObjectId Metadata {
			get {
				return metadata;
			}
		}

		public int Depth {
			get {
				return depth;
			}
		}

		private static readonly List<IGridNode> noChildren = new List<IGridNode> ();

		public event Action<IGridNode, ICollection<IGridNode>> ChildrenChanged;
		public event Action<IGridNode, ICollection<IGridNode>> ParentsChanged;
		public event Action<IGridNode> Activated;
		public event Action<IGridNode> Deactivated;
		public event Action<IGridNode> Started;

		public event Action<IGridNode> Stopped;

		public event Action<IGridNode> Completed;
	}
}
