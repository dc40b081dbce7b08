/*
 * Draws a fixed origin marker: a half-transparent white square painted with the axis color, two
 * axis lines with arrowheads, and two text labels. The private Rebuild fills the shape and label
 * lists, which are cleared before each refill, and then raises a content change. It runs in the
 * constructor and from Rebuild(color) whenever the given paint's Magnitude differs from the
 * current one. Show and Hide only toggle visibility and never rebuild.
 */
namespace Licensing
{
	using System.Collections.Generic;
	using System.Drawing;
	using System.ComponentModel.Composition;
	using System.Numerics;

	class OriginAxesVisual : s4dtd.VisualBase
	{
		private const double TextOffset = 7E-3;
		private readonly int layerIndex;
		private readonly string horizontalLabel;
		private readonly string verticalLabel;
		private s4dti.IPaint axisColor;
		private readonly List<s4dtg.IDrawable> axes = new List<s4dtg.IDrawable>();
		private readonly List<s4dtg.Arrow> arrowShapes = new List<s4dtg.Arrow>();
		private readonly List<s4dtg.ILabel> labels = new List<s4dtg.ILabel>();
		internal OriginAxesVisual(
			s4dti.IPaint color,
			int layer,
			string horizontalDirection,
			string verticalDirection)
		{
			layerIndex = layer;
			horizontalLabel = horizontalDirection;
			verticalLabel = verticalDirection;
			axisColor = color;

			this.Rebuild();
		}

		/// <summary>
		/// Compiling all the two-dimensional objects of the Origin marker.
		/// </summary>
		private void Rebuild()
		{
			this.BuildShapes();
			this.BuildLabels();
			this.OnContentChanged();
		}

		private void BuildShapes()
		{
			// The square spans -0.0013125 to 0.0056875 on both axes (side 0.007). It encloses the
			// 0.0048125-long axes with a 0.0013125 margin behind the origin and 0.000875 beyond
			// the arrow tips.
			var background = new s4dtd.ArrowShape(new Paths.PathGeometry(new List<EventRunner.Point2D> { new EventRunner.Point2D(-0.0013125, -0.0013125),
															new EventRunner.Point2D(0.0056875, -0.0013125),
															new EventRunner.Point2D(0.0056875, 0.0056875),
															new EventRunner.Point2D(-0.0013125, 0.0056875) }),
				new s4dti.SolidColorPaint(Color.FromArgb(128, Color.White)), this.axisColor);
			// Clearing before adding keeps one background square per rebuild instead of stacking
			// copies.
			arrowShapes.Clear();
			arrowShapes.Add(background);
			// creating the cursor. i.e. the two segments crossing each other at the corener of the bottom-left.
			var verticalAxis = new s4dtd.LineShape(new List<EventRunner.Point2D> { new EventRunner.Point2D(0, 0), new EventRunner.Point2D(0, 0.0048125) }, this.axisColor);
			// Each arrowhead is a V whose arms run from 0.000875 either side of the axis,
			// 0.0007875 back from the tip, to the tip at 0.0048125.
			var verticalArrow = new s4dtd.LineShape(new List<EventRunner.Point2D> { new EventRunner.Point2D(-0.000875, 0.004025), new EventRunner.Point2D(0, 0.0048125), new EventRunner.Point2D(0.000875, 0.004025) }, this.axisColor);
			var horizontalAxis = new s4dtd.LineShape(new List<EventRunner.Point2D> { new EventRunner.Point2D(0, 0), new EventRunner.Point2D(0.0048125, 0) }, this.axisColor);
			var horizontalArrow = new s4dtd.LineShape(new List<EventRunner.Point2D> { new EventRunner.Point2D(0.004025, 0.000875), new EventRunner.Point2D(0.0048125, 0), new EventRunner.Point2D(0.004025, -0.000875) }, this.axisColor);
			axes.Clear();
			axes.AddRange(new List<s4dtd.LineShape> { verticalAxis, verticalArrow, horizontalAxis, horizontalArrow });
		}

		private void BuildLabels()
		{
			// The labels sit inside the square at (0.002, 0.004) and (0.004, 0.002), next to the
			// ends of the vertical and horizontal axes, with text size 1.85E-3.
			var vertical = new s4dtd.TextLabel(this.verticalLabel, new EventRunner.Point2D(0.002, 0.004), this.axisColor, 1.85E-3, (s4dtg.LabelPosition)4, false, (s4dtg.Justification)0, false, false, 0);
			var horizontal = new s4dtd.TextLabel(this.horizontalLabel, new EventRunner.Point2D(0.004, 0.002), this.axisColor, 1.85E-3, (s4dtg.LabelPosition)4, false, (s4dtg.Justification)0, false, false, 0);
			labels.Clear();
			labels.AddRange(new List<s4dtd.TextLabel> { vertical, horizontal });
		}

		internal void Show()
			=> this.IsVisible = true;
		internal void Hide()
			=> this.IsVisible = false;

		internal void Rebuild( s4dti.IPaint color)
		{
			// Paints are compared only by Magnitude, so a new paint with the same Magnitude skips
			// the rebuild and the old paint object stays in use.
			if (this.axisColor.Magnitude == color.Magnitude) return;
			this.axisColor = color;
			this.Rebuild();
		}

		public override int Depth => this.layerIndex;
		public override ICollection<s4dtg.IDrawable> Lines => this.axes;
		public override ICollection<s4dtg.Arrow> Arrows => this.arrowShapes;
		public override ICollection<s4dtg.ILabel> Labels => this.labels;

        /// <summary>
        /// Lines and text use unit 1 and images use unit 2, while the point unit keeps its default.
        /// </summary>
        public override s4dtg.Alignment2 LineWidthUnit => (s4dtg.Alignment2)1;
        public override s4dtg.Alignment2 ImageSizeUnit => (s4dtg.Alignment2)2;
        public override s4dtg.Alignment2 TextSizeUnit => (s4dtg.Alignment2)1;
	}
}
