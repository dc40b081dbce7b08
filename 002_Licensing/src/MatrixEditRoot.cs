using System.Collections.Generic;
using System.Linq;
using s4dtd;
using s4dtg;

namespace Licensing
{
	/// <summary>
	/// Editable view of a channel x sound source cross-reference table.
	/// </summary>
	internal class MatrixEditRoot : VisualBase
	{
		/// <summary>
		/// Creates the grid, the labels and the cells of the matrix
		/// </summary>
		/// <param name="model">The view model</param>
		/// <param name="theme">The theme to retrieve the colors from</param>
		public MatrixEditRoot(SoundSourceMatrix model, global::s4dti.ThemeManager theme)
		{
			PointUnit = s4dtg.Alignment2.Data;
			matrix = model;
			themes = theme;
			children = new System.Collections.Generic.HashSet<IChartElement>();
			cells = new System.Collections.Generic.List<System.Collections.Generic.List<MatrixEditCell>>();
			grid = new MatrixEditGrid(theme);
			inputLabels = new System.Collections.Generic.List<ColumnLabel>();
			outputLabels = new System.Collections.Generic.List<RowLabel>();
			children.Add(grid);

			// The order is grid, then labels, then cells. It is the same as in OnMatrixChanged for
			// count changes.
			UpdateGrid();
			UpdateLabels();
			UpdateCells();

			matrix.Changed += OnMatrixChanged;
		}

		/// <summary>
		/// Gets the entities.
		/// </summary>
		/// <value>The entities.</value>
		public override System.Collections.Generic.ICollection<IChartElement> Children => children;

		/// <summary>
		/// Gets the default line style
		/// </summary>
		public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;

		/// <summary>
		/// Gets the default fill style
		/// </summary>
		public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Data;

		/// <summary>
		/// Gets the default text style
		/// </summary>
		public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Data;

		private void UpdateGrid()
		{
			grid.Update(matrix.InputCount, matrix.OutputCount);
		}

		private void UpdateLabels()
		{
			System.Collections.Generic.List<IChartElement> added = new System.Collections.Generic.List<IChartElement>();
			System.Collections.Generic.List<IChartElement> removed = new System.Collections.Generic.List<IChartElement>();
			int inputCount = matrix.InputCount;
			if (inputCount != inputLabels.Count)
			{
				while (inputCount < inputLabels.Count)
				{
					removed.Add(inputLabels.Last());
					inputLabels.RemoveAt(inputLabels.Count - 1);
				}
				while (inputCount > inputLabels.Count)
				{
					// Input labels are numbered from 1 and placed at rows from 0, so the third
					// label is "FIR 3" on row 2.
					ColumnLabel inputLabel = new("FIR " + (inputLabels.Count + 1), inputLabels.Count, themes);
					inputLabels.Add(inputLabel);
					added.Add(inputLabel);
				}
			}
			int outputCount = matrix.OutputCount;
			if (outputCount != outputLabels.Count)
			{
				while (outputCount < outputLabels.Count)
				{
					removed.Add(outputLabels.Last());
					outputLabels.RemoveAt(outputLabels.Count - 1);
				}
				while (outputCount > outputLabels.Count)
				{
					string label;
					// If an output has no name in the model, for example when the index is past
					// its end, the label falls back to "Out". Any exception raised here counts as
					// a missing name.
					try
					{
						label = matrix.Matrix.OutputPorts[outputLabels.Count].Label;
					}
					catch
					{
						label = "Out";
					}
					RowLabel outputLabel = new(label, outputLabels.Count, themes);
					outputLabels.Add(outputLabel);
					added.Add(outputLabel);
				}
			}
			ApplyChanges(added, removed);
		}

		private void UpdateCells()
		{
			System.Collections.Generic.List<IChartElement> added = new();
			System.Collections.Generic.List<IChartElement> removed = new();
			// This uses one list of cells per input, holding one cell per connection in the order
			// GetConnections returns. Existing cells are moved into place rather than rebuilt,
			// extra cells are dropped, and missing ones are added.
			for (int c = 0; c < matrix.InputCount; c++)
			{
				// The outer list grows by at most one per input index, which keeps cells[c] valid
				// because c rises by one each pass.
				if (cells.Count == c)
				{
					cells.Add(new System.Collections.Generic.List<MatrixEditCell>());
				}
				System.Collections.Generic.ICollection<int> connections = matrix.GetConnections(c);
				for (int s = 0; s < connections.Count; s++)
				{
					if (cells[c].Count <= s)
					{
						// Connection cells are drawn on layer 10, above the grid lines on layer 1.
						// Their colour comes from the segment colour for input c.
						MatrixEditCell item = new(c, connections.ElementAt(s), 10, ThemeManager.GetOrCreateSegment(c, themes));
						cells[c].Add(item);
						added.Add(item);
					}
					else
					{
						cells[c][s].SetPosition(c, connections.ElementAt(s));
					}
				}
				while (cells[c].Count > connections.Count)
				{
					removed.Add(cells[c].Last());
					cells[c].RemoveAt(cells[c].Count - 1);
				}
			}
			// Any inputs that no longer exist give up all their cells at once.
			while (cells.Count > matrix.InputCount)
			{
				removed.AddRange(cells.Last());
				cells.RemoveAt(cells.Count - 1);
			}
			ApplyChanges(added, removed);
		}

		/// <summary>
		/// Removes the given entities from the editor and adds the new ones.
		/// </summary>
		/// <param name="add">newly added entities</param>
		/// <param name="remove">entities to be removed</param>
		private void ApplyChanges(System.Collections.Generic.List<IChartElement> add, System.Collections.Generic.List<IChartElement> remove)
		{
			OnChildrenRemoved(remove);
			foreach (IChartElement item in remove)
			{
				children.Remove(item);
			}
			foreach (IChartElement item2 in add)
			{
				children.Add(item2);
			}
			OnChildrenAdded(add);
		}

		/// <summary>
		/// Called when the matrix changed.
		/// </summary>
		/// <param name="flags">What changed in the matrix.</param>
		private void OnMatrixChanged(SoundSourceMatrix.ChangeFlags flags)
		{
			// Count changes resize the grid and the labels but not the cells. Cells change only
			// with CellCount, so the model has to raise that flag too when connections move.
			if (flags.HasFlag(SoundSourceMatrix.ChangeFlags.RowCount) || flags.HasFlag(SoundSourceMatrix.ChangeFlags.ColumnCount))
			{
				UpdateGrid();
				UpdateLabels();
			}
			if (flags.HasFlag(SoundSourceMatrix.ChangeFlags.CellCount))
			{
				UpdateCells();
			}
		}

		/// <summary>
		/// The payload model of this class
		/// </summary>
		private readonly SoundSourceMatrix matrix;

		/// <summary>
		/// The theme to retrieve the colors from
		/// </summary>
		private readonly global::s4dti.ThemeManager themes;

		/// <summary>
		/// The entities to render this component
		/// </summary>
		private readonly System.Collections.Generic.HashSet<IChartElement> children;

		/// <summary>
		/// The lines to display
		/// </summary>
		private readonly MatrixEditGrid grid;

		/// <summary>
		/// Ordered collection of sound sources per channel
		/// </summary>
		private readonly System.Collections.Generic.List<System.Collections.Generic.List<MatrixEditCell>> cells;

		/// <summary>
		/// The collection of input labels
		/// </summary>
		private readonly System.Collections.Generic.List<ColumnLabel> inputLabels;

		/// <summary>
		/// The collection of output labels
		/// </summary>
		private readonly System.Collections.Generic.List<RowLabel> outputLabels;
	}
}
