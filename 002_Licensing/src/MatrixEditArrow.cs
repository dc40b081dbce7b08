using System.Collections.Generic;
using s4dtd;
using s4dtg;
using s4dti;

namespace Licensing
{
	/// <summary>
	/// This is a straight line from the left or top edge of the grid to the centre of one cell. It
	/// serves both the grid lines and the cell connection lines.
	/// </summary>
	internal class MatrixEditArrow : VisualBase
	{
		private const double LineWidth = 0.1;

		/// <summary>
		/// The layer that the line belongs to
		/// </summary>
		private readonly int layerIndex;

		/// <summary>
		/// The shape (a single line)
		/// </summary>
		private System.Collections.Generic.ICollection<IDrawable> paths;

		/// <summary>
		/// The line shape
		/// </summary>
		private LineShape line;

		/// <summary>
		/// The direction of the line (horizontal or vertical)
		/// </summary>
		private readonly ArrowDirection direction;

		/// <summary>
		/// The index of the channel (row)
		/// </summary>
		private int row;

		/// <summary>
		/// The index of the sound source (column)
		/// </summary>
		private int column;

		/// <summary>
		/// The color
		/// </summary>
		private IPaint color;

		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixEditArrow" /> class.
		/// </summary>
		/// <param name="channelIndex">Index of the channel.</param>
		/// <param name="soundSourceIndex">Index of the sound source.</param>
		/// <param name="layer">The layer.</param>
		/// <param name="colorTheme">The line color.</param>
		/// <param name="arrowDirection">The direction of the line.</param>
		public MatrixEditArrow(int channelIndex, int soundSourceIndex, int layer, IPaint colorTheme, ArrowDirection arrowDirection)
		{
			color = colorTheme;
			PointUnit = s4dtg.Alignment2.Data;
			direction = arrowDirection;
			row = channelIndex;
			column = soundSourceIndex;
			layerIndex = layer;
			UpdateShape();
		}

		public void SetPosition(int channelIndex, int soundSourceIndex)
		{
			if (row != channelIndex || column != soundSourceIndex)
			{
				row = channelIndex;
				column = soundSourceIndex;
				UpdateShape();
			}
		}

		/// <summary>
		/// Updates the shape and redraws the path.
		/// </summary>
		private void UpdateShape()
		{
			// A new LineShape and a new path list are built on every change instead of changing
			// the old one. OnContentChanged then reports the change.
			line = new LineShape(new System.Collections.Generic.List<global::S4.Core.Point2D>
			{
				GetStart(),
				GetEnd()
			}, color, 0.1, FillMode.sold, LineEnd.None);
			paths = new System.Collections.Generic.List<IDrawable> { line };
			OnContentChanged();
		}

		/// <summary>
		/// Prepare the internal start point for this line shape.
		/// Counting starts at 0. The matrix element has span 1. The first element is at (0, -index) or (index, 0)
		/// </summary>
		/// <returns>The position</returns>
		private global::S4.Core.Point2D GetStart()
		{
			// A horizontal line starts at the left edge (x = -0.5) on its row. A vertical line
			// starts at the top edge (y = 0.5) in its column. For row 2 and column 3, this gives
			// (-0.5,-2) to (3,-2), or (3,0.5) to (3,-2).
			if (direction == ArrowDirection.Horizontal)
			{
				return new global::S4.Core.Point2D(-0.5, -row);
			}
			return new global::S4.Core.Point2D(column, 0.5);
		}

		/// <summary>
		/// Prepare the internal end point for this line shape (the cell itself)
		/// </summary>
		/// <returns>The position</returns>
		private global::S4.Core.Point2D GetEnd()
		{
			return new global::S4.Core.Point2D(column, -row);
		}

		/// <summary>
		/// Gets the layer to which the entity belongs
		/// </summary>
		public override int Depth => layerIndex;

		/// <summary>
		/// Gets the collection of all shapes.
		/// </summary>
		public override System.Collections.Generic.ICollection<IDrawable> Lines => paths;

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

		/// <summary>
		/// Directions of the line
		/// </summary>
		public enum ArrowDirection
		{
			/// <summary>
			/// Line from the left edge of the grid to the cell
			/// </summary>
			Horizontal,
			/// <summary>
			/// Line from the upper edge of the grid to the cell
			/// </summary>
			Vertical
		}
	}
}
