/*
 * Draws one themed text label in data coordinates, just left of the matrix, at the height of the
 * given row index. MatrixEditRoot creates one of these for each input and names them "FIR 1", "FIR
 * 2" and so on.
 */
using System.Collections.Generic;
using s4dtd;
using s4dtg;
using s4dti;

namespace Licensing
{
	internal class ColumnLabel : VisualBase
	{
		private System.Collections.Generic.IList<ILabel> labels;

		public ColumnLabel(string label, int row, global::s4dti.ThemeManager theme)
		{
			IPaint fontTheme = theme.GetColor("MatrixEdit_Label");
			PointUnit = s4dtg.Alignment2.Data;
			// Row r maps to y = -r, the same height as cell centres in that row. x = -0.6 puts the
			// text 0.1 left of x = -0.5, where the horizontal grid lines start.
			labels = new System.Collections.Generic.List<ILabel>
			{
				new TextLabel(label, new global::S4.Core.Point2D(-0.6, -row), fontTheme, 0.5, LabelPosition.cenrt, false, Justification.SansSerif, false, false, 0)
			};
		}

		public override System.Collections.Generic.ICollection<ILabel> Labels => labels;

		public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;

		public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Data;

		public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Data;
	}
}
