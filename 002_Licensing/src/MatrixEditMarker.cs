/*
 * Draws a filled round dot that marks one matrix cell. The outline is built once around the
 * origin. The dot is placed by setting the layout frame offset to the cell's position. Moving it
 * to another cell changes only that offset, and the geometry stays the same.
 */
using System;
using System.Collections.Generic;
using s4dtd;
using s4dtg;
using s4dti;

namespace Licensing
{
	internal class MatrixEditMarker : VisualBase
	{
		private const double Diameter = 0.4;

		private const int SegmentCount = 30;

		/// <summary>
		/// The circle shape of the marker
		/// </summary>
		private readonly System.Collections.Generic.List<IAreaShape> shapes;

		private readonly int layerIndex;

		private int row;

		private int column;

		/// <summary>
		/// Creates a new marker placed at the given row and column of the matrix.
		/// </summary>
		public MatrixEditMarker(int channelindex, int soundsourceindex, int layer, IPaint colortheme)
		{
			PointUnit = s4dtg.Alignment2.Data;
			layerIndex = layer;
			row = channelindex;
			column = soundsourceindex;
			System.Collections.Generic.List<global::S4.Core.Point2D> outline = new();
			for (int segment = 0; segment < SegmentCount; segment++)
			{
				// The angle steps by 360 / 30 = 12 degrees, converted to radians. At segment 0 the
				// angle is 0.
				double angle = (double)segment * 360.0 / 30.0 * (Math.PI / 180.0);
				// Radius 0.2 is half of Diameter. Sine feeds x and cosine feeds y, so the first
				// point is (0, 0.2), straight above the centre. At 90 degrees the point is (0.2,
				// 0).
				outline.Add(new global::S4.Core.Point2D(0.2 * Math.Sin(angle), 0.2 * Math.Cos(angle)));
			}
			shapes = new System.Collections.Generic.List<IAreaShape>
			{
				new ArcShape(colortheme, new global::Geometry.PathGeometry(outline))
			};
			// The frame offset is set from the start, so the dot appears at its cell before any
			// SetCell call.
			UpdatePosition();
		}

		public override int Depth => layerIndex;

		public override System.Collections.Generic.ICollection<IAreaShape> Areas => shapes;

		public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;

		public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Data;

		public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Data;

		public void SetCell(int channelindex, int soundsourceindex)
		{
			if (row != channelindex || column != soundsourceindex)
			{
				row = channelindex;
				column = soundsourceindex;
				UpdatePosition();
			}
		}

		private void UpdatePosition()
		{
			base.Layout.Frame.Offset = GetPosition();
		}

		private global::S4.Core.Point2D GetPosition()
		{
			// Row r maps to y = -r, so rows stack downward. The cell at row 2, column 3 sits at
			// (3, -2), the same point where the lines of MatrixEditArrow end.
			return new global::S4.Core.Point2D(column, -row);
		}
	}
}
