/*
 * Keeps a board node whose children are one GridCell per input-output pair of a SoundSourceMatrix,
 * and rebuilds them when the matrix reports a change in row or column count. Resize compares the
 * stored rows with InputCount and OutputCount, trims or grows from the end, and collects the cells
 * it drops and creates. Rebuild then applies those lists to Children and raises ChildrenRemoved
 * and ChildrenAdded. Cells are kept by position, so existing cells survive a resize unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EventHandler=System.Action<s4dtd.IGridNode, System.Collections.Generic.ICollection<s4dtd.IGridNode>>;

namespace Licensing {

	class GridBoard : s4dtd.IGridNode {

		public GridBoard(SoundSourceMatrix matrix, HighlightState highlight, s4dtd.IGridContext context) {
			this.context=context;
			this.highlight=highlight;
			this.matrix=matrix;
			this.matrix.Changed+=OnMatrixChanged;
			// Builds the first cells; nothing can have subscribed yet, so the events raised here
			// reach no handler.
			Rebuild();
		}

		public ICollection<s4dtd.IGridNode> Children { get { return children; } }
		public Paths.LayoutEngine Layout { get { return attributes; } }
		public ICollection<s4dtd.ICellBehavior> Tools { get { return cells; } }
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

		void OnMatrixChanged(SoundSourceMatrix.ChangeFlags flags) {
			if(flags.HasFlag(SoundSourceMatrix.ChangeFlags.RowCount)||flags.HasFlag(SoundSourceMatrix.ChangeFlags.ColumnCount))
				Rebuild();
		}
		void Rebuild() {
			List<s4dtd.IGridNode> added=new List<s4dtd.IGridNode>();
			List<s4dtd.IGridNode> removed=new List<s4dtd.IGridNode>();
			Resize(added, removed);
			// Removal is announced while the nodes are still in Children, and addition only after
			// they are in it, so handlers see the affected nodes in both cases.
			if(removed.Count>0)
				RaiseChildrenRemoved(removed);
			foreach(s4dtd.IGridNode node in removed)
				children.Remove(node);
			foreach(s4dtd.IGridNode node in added)
				children.Add(node);
			if(added.Count>0)
				RaiseChildrenAdded(added);
		}
		void Resize(List<s4dtd.IGridNode> added, List<s4dtd.IGridNode> removed) {
			int rowCount=matrix.InputCount;
			int columnCount=matrix.OutputCount;
			while(rows.Count>rowCount) {
				foreach(s4dtd.IGridNode cell in rows.Last())
					removed.Add(cell);
				rows.RemoveAt(rows.Count-1);
			}
			// New rows start empty and are filled by the column loop below.
			while(rows.Count<rowCount)
				rows.Add(new List<GridCell>());
			for(int row=0;row<rows.Count;row++) {
				List<GridCell> rowCells=rows[row];
				while(rowCells.Count>columnCount) {
					removed.Add(rowCells.Last());
					rowCells.RemoveAt(rowCells.Count-1);
				}
				while(rowCells.Count<columnCount) {
					// The new cell's column is the row's current length, so growing a row of 2 to
					// 4 creates columns 2 and 3.
					GridCell cell=new GridCell(matrix, row, rowCells.Count, highlight, context);
					added.Add(cell);
					rowCells.Add(cell);
				}
			}
		}
		void RaiseChildrenAdded(ICollection<s4dtd.IGridNode> nodes) {
			ChildrenAdded?.Invoke(this, nodes);
		}
		void RaiseChildrenRemoved(ICollection<s4dtd.IGridNode> nodes) {
			ChildrenRemoved?.Invoke(this, nodes);
		}

		static readonly List<s4dtd.ICellBehavior> cells=new List<s4dtd.ICellBehavior>();
		readonly SoundSourceMatrix matrix;
		readonly List<List<GridCell>> rows=new List<List<GridCell>>();
		readonly HighlightState highlight;
		readonly s4dtd.IGridContext context;
		readonly EventRunner.ObjectId element=new EventRunner.ObjectId();
		readonly Paths.LayoutEngine attributes=new Paths.LayoutEngine();
		readonly List<s4dtd.IGridNode> children=new List<s4dtd.IGridNode>();
	}
}
