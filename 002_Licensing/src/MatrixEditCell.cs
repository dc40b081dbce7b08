/*
 * Marks one connection in the matrix with three pieces: a round marker on the cell, a horizontal
 * line from the left edge to it and a vertical line from the top edge to it. All three share the
 * cell's layer and colour. SetPosition moves them together, and each piece skips its rebuild if
 * its own row and column are unchanged.
 */
using System.Collections.Generic;
using s4dtd;
using s4dtg;
using s4dti;

namespace Licensing
{
	internal class MatrixEditCell : VisualBase
	{
		private readonly System.Collections.Generic.List<IChartElement> children;

		private readonly MatrixEditArrow rowArrow;

		private readonly MatrixEditMarker marker;

		private readonly int layerIndex;

		private readonly MatrixEditArrow columnArrow;

		public MatrixEditCell(int channelindex, int soundsourceindex, int layer, IPaint colortheme)
		{
			PointUnit = s4dtg.Alignment2.Data;
			layerIndex = layer;
			children = new System.Collections.Generic.List<IChartElement>();
			marker = new MatrixEditMarker(channelindex, soundsourceindex, layer, colortheme);
			rowArrow = new MatrixEditArrow(channelindex, soundsourceindex, layer, colortheme, MatrixEditArrow.ArrowDirection.Horizontal);
			columnArrow = new MatrixEditArrow(channelindex, soundsourceindex, layer, colortheme, MatrixEditArrow.ArrowDirection.Vertical);
			// Children are added only here. Moving the cell later never adds or removes children,
			// so the parent sees no change in its child set.
			children.Add(marker);
			children.Add(rowArrow);
			children.Add(columnArrow);
		}

		public override System.Collections.Generic.ICollection<IChartElement> Children => children;

		public override int Depth => layerIndex;

		public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;

		public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Data;

		public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Data;

		public void SetPosition(int channelindex, int soundsourceindex)
		{
			marker.SetCell(channelindex, soundsourceindex);
			rowArrow.SetPosition(channelindex, soundsourceindex);
			columnArrow.SetPosition(channelindex, soundsourceindex);
		}
	}
}
