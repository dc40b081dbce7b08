/*
 * Wraps one matrix position as a grid node whose only tool is a CellController built from the
 * matrix, the row and column, the highlight state and the context.
 */
using System;
using System.Collections.Generic;

using EventHandler = System.Action<s4dtd.IGridNode, System.Collections.Generic.ICollection<s4dtd.IGridNode>>;

namespace Licensing {

	class GridCell : s4dtd.IGridNode {

		public GridCell(SoundSourceMatrix matrix, int row, int column, HighlightState highlight, s4dtd.IGridContext context) {
			// The matrix and highlight state are passed on as the controller's mover and position
			// setter.
			s4dtd.ICellBehavior behavior=new CellController(matrix, row, column, highlight, context);
			entries.Add(behavior);
		}

		public ICollection<s4dtd.IGridNode> Children { get { return children; } }
		public Paths.LayoutEngine Layout { get { return attributes; } }
		public ICollection<s4dtd.ICellBehavior> Tools { get { return entries; } }
		public bool IsEnabled { get { return true; } }
		public EventRunner.ObjectId Id { get { return element; } }
		public int Level { get { return 1; } }

		public event EventHandler ChildrenAdded;
		public event EventHandler ChildrenRemoved;
		public event Action<s4dtd.IGridNode> Changed;
		public event Action<s4dtd.IGridNode> ToolsChanged;
		public event Action<s4dtd.IGridNode> EnabledChanged;
		public event Action<s4dtd.IGridNode> LevelChanged;
		public event Action<s4dtd.IGridNode> Updated;

		/// <summary>
		/// Static, so one list backs Children for every cell; this class adds nothing to it.
		/// </summary>
		static readonly List<s4dtd.IGridNode> children=new List<s4dtd.IGridNode>();
		readonly EventRunner.ObjectId element=new EventRunner.ObjectId();
		readonly Paths.LayoutEngine attributes=new Paths.LayoutEngine();
		readonly List<s4dtd.ICellBehavior> entries=new List<s4dtd.ICellBehavior>();
	}
}
