/*
 * Keeps one horizontal line for each row and one vertical line for each column. Each line is a
 * MatrixEditArrow on layer 1 in the theme's grid colour. Update resizes both lists to the given
 * counts and moves the lines it keeps so they reach the last cell. It then reports the net
 * removals and additions to observers as one batch.
 */
using System.Collections.Generic;
using System.Linq;
using s4dtd;
using s4dtg;
using s4dti;

namespace Licensing
{
	internal class MatrixEditGrid : VisualBase
	{
		/// <summary>
		/// A set, so removing a line by reference is a hash lookup rather than a scan of the list.
		/// </summary>
		private readonly System.Collections.Generic.HashSet<IChartElement> children;

		private readonly IPaint gridColor;

		private readonly System.Collections.Generic.List<MatrixEditArrow> rowLines;

		private const int LayerIndex = 1;

		private readonly System.Collections.Generic.List<MatrixEditArrow> columnLines;

		public MatrixEditGrid(global::s4dti.ThemeManager theme)
		{
			PointUnit = s4dtg.Alignment2.Data;
			gridColor = theme.GetColor("MatrixEdit_Grid");
			rowLines = new System.Collections.Generic.List<MatrixEditArrow>();
			columnLines = new System.Collections.Generic.List<MatrixEditArrow>();
			children = new System.Collections.Generic.HashSet<IChartElement>();
		}

		public override System.Collections.Generic.ICollection<IChartElement> Children => children;

		/// <summary>
		/// This matches the LayerIndex constant and the layer value 1 passed to every new line.
		/// </summary>
		public override int Depth => 1;

		public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;

		public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Data;

		public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Data;

		/// <summary>
		/// Removals are announced through OnChildrenRemoved before they leave the children set, and additions
		/// are announced through OnChildrenAdded after they join it. Keep this order so observers see
		/// consistent state.
		/// </summary>
		public void Update(int channelcount, int soundsourcecount)
		{
			System.Collections.Generic.List<IChartElement> added = new System.Collections.Generic.List<IChartElement>();
			System.Collections.Generic.List<IChartElement> removed = new System.Collections.Generic.List<IChartElement>();
			// The helpers only fill added and removed and move the lines they keep. The children
			// set itself changes below.
			UpdateRowLines(channelcount, soundsourcecount, added, removed);
			UpdateColumnLines(channelcount, soundsourcecount, added, removed);
			OnChildrenRemoved(removed);
			foreach (IChartElement item in removed)
			{
				children.Remove(item);
			}
			foreach (IChartElement item2 in added)
			{
				children.Add(item2);
			}
			OnChildrenAdded(added);
		}

		private void UpdateRowLines(int rowCount, int columnCount, System.Collections.Generic.List<IChartElement> added, System.Collections.Generic.List<IChartElement> removed)
		{
			// Lines are trimmed from the end, so surviving line i still belongs to row i.
			while (rowLines.Count > rowCount)
			{
				removed.Add(rowLines.Last());
				rowLines.RemoveAt(rowLines.Count - 1);
			}
			for (int i = 0; i < rowLines.Count; i++)
			{
				rowLines[i].SetPosition(i, columnCount - 1);
			}
			while (rowLines.Count < rowCount)
			{
				// A new line takes the next free row index, so the list stays indexed by row.
				MatrixEditArrow item = new(rowLines.Count, columnCount - 1, 1, gridColor, MatrixEditArrow.ArrowDirection.Horizontal);
				rowLines.Add(item);
				added.Add(item);
			}
		}

		private void UpdateColumnLines(int rowCount, int columnCount, System.Collections.Generic.List<IChartElement> added, System.Collections.Generic.List<IChartElement> removed)
		{
			while (columnLines.Count > columnCount)
			{
				removed.Add(columnLines.Last());
				columnLines.RemoveAt(columnLines.Count - 1);
			}
			for (int i = 0; i < columnLines.Count; i++)
			{
				columnLines[i].SetPosition(rowCount - 1, i);
			}
			while (columnLines.Count < columnCount)
			{
				MatrixEditArrow item = new(rowCount - 1, columnLines.Count, 1, gridColor, MatrixEditArrow.ArrowDirection.Vertical);
				columnLines.Add(item);
				added.Add(item);
			}
		}
	}
}
