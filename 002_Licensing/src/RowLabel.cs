/*
 * Draws one themed text label for a matrix column, with the layout frame turned by half pi.
 * MatrixEditRoot makes one for each output and takes the text from the output port's label, or
 * uses "Out" if reading it fails.
 */
using System.Collections.Generic;
using s4dtd;
using s4dtg;
using s4dti;

namespace Licensing
{
	internal class RowLabel : VisualBase
	{
		private readonly System.Collections.Generic.IList<ILabel> labels;

		public RowLabel(string label, int column, global::s4dti.ThemeManager theme)
		{
			IPaint fontTheme = theme.GetColor("MatrixEdit_Label");
			PointUnit = s4dtg.Alignment2.Data;
			Layout.Frame.Angle = global::Geometry.GeometryMath.HalfPi;
			labels = new System.Collections.Generic.List<ILabel>
			{
				new TextLabel(label, new global::S4.Core.Point2D(0.6, -column), fontTheme, 0.5, LabelPosition.ncora, true, Justification.SansSerif, false, false, 0)
			};
		}

		public override System.Collections.Generic.ICollection<ILabel> Labels => labels;

		public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;

		public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Data;

		public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Data;
	}
}
