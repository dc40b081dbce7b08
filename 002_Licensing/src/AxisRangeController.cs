/*
 * Keeps a matrix editor view in step with the project's SoundSourceMatrix. The constructor fills
 * the view's column labels and last row from the matrix and wires edits in both directions. It
 * then sets up the chart, sets its axis range and installs two chart elements and a grid board
 * that share one HighlightState. Row edits in the view write InputCount back to the matrix, and
 * matrix change flags refresh the rows, the columns and the axis range. Reset copies OutputCount
 * into InputCount and then calls Redistribute.
 */
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Focus.Model;

namespace Licensing
{
	internal class AxisRangeController : IObjectBox
	{
		private readonly SoundSourceMatrix matrix;
		
		private readonly s4fgi.IMatrixEditorView editor;

		private readonly s4dtg.IGridVisualizerFactory chart;

		private s4dtd.VisualCollection board;
		
		public AxisRangeController(ISoundProject project, s4fgi.IMatrixEditorViewFactory guiFactory, s4dti.ThemeManager themeManager)
		{
			matrix = project.Settings;
			editor = guiFactory.CreateView();
			

			// These run before any handler is attached, so filling the view here cannot trigger
			// OnRowsEdited.
			UpdateColumns();
			UpdateRows();
			
			editor.LastRowEdited += OnRowsEdited;
			editor.ResetRequested += OnReset;

			matrix.Changed += OnMatrixChanged;

            chart = editor.Chart;
			chart.Anchor = (s4dtg.AlignmentKind)4;
			chart.Background = (s4dtg.Brush)7;
			
			// UpdateAxisRange reads the chart field, so it must come after the chart is assigned.
			UpdateAxisRange();

			// The shadow element and the grid board get the same HighlightState instance.
			HighlightState highlight = new HighlightState();

			chart.ReplaceNodes(new List<s4dtg.IChartElement>
			         {
				         new MatrixEditRoot(matrix, themeManager),
				         new MatrixEditShadow(highlight, themeManager)
			         });

			board = new s4dtd.VisualCollection ();

			board.AddNodes(new List<s4dtd.IGridNode>
			{
				new GridBoard(matrix, highlight, board.Context)
			});

			chart.AddElement(board);
		}

		public object GetGraphData()
		{
			return editor.GetView();
		}

		private void OnReset()
		{
			// Row count is made equal to column count before redistribution.
			matrix.InputCount = matrix.OutputCount;

			matrix.Redistribute();
		}


		private void UpdateAxisRange()
		{
			// X spans -3 to OutputCount and Y spans -InputCount to 7; for example, 4 outputs and 2
			// inputs give corners (-3,-2) and (4,7).
			chart.Grid.Set(new EventRunner.Point2D(-3, -matrix.InputCount), new EventRunner.Point2D(matrix.OutputCount, 7));
		}

		private void OnMatrixChanged(SoundSourceMatrix.ChangeFlags flags)
		{
			if (flags.HasFlag(SoundSourceMatrix.ChangeFlags.RowCount))
			{
				UpdateRows();
				UpdateAxisRange();
			}

			if (flags.HasFlag(SoundSourceMatrix.ChangeFlags.ColumnCount))
			{
				UpdateColumns();
				UpdateAxisRange();
			}
		}

		private void UpdateColumns()
		{
			int columnCount = matrix.OutputCount;

			// Labels are 1-based: OutputCount 3 yields "1","2","3", and 0 yields an empty
			// sequence.
			editor.ColumnLabels = System.Linq
			                  .Enumerable.Range(1, columnCount)
			                  .Cast<int>()
			                  .Select(number => number.ToString());
		}

		private void UpdateRows()
		{
			// LastRow is a zero-based index, so InputCount 4 sets 3; OnRowsEdited applies the
			// inverse +1.
			editor.LastRow = matrix.InputCount - 1;
		}

		private void OnRowsEdited(int value)
		{
			// The new count comes from editor.LastRow rather than the handler's argument.
			matrix.InputCount = editor.LastRow + 1;
		}
	}
}
