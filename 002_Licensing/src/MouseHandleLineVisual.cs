using System.Linq;

namespace Licensing
{
	using System.ComponentModel.Composition;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Draws a line from the point of interest along its aim direction, clipped at barriers. The
	/// line is thicker while that object is being dragged.
	/// </summary>
	class MouseHandleLineVisual : s4dtd.VisualBase, IBackground
	{
		private s4dti.IPaint lineColor;
		private readonly int layer;
		private readonly IFrameSource pointOfInterest;
		private readonly IPositionable plane;
		private readonly List<s4dtg.IDrawable> lines = new List<s4dtg.IDrawable>();
		private readonly IEventSource barriers;
		private readonly IValueHolder3 draggedObject;
		private readonly Paths.LayoutEngine target;
		private readonly s4dti.ThemeManager theme;
		private s4dr.HighlightState handleState;

		public MouseHandleLineVisual(
			IFrameSource pointOfInterest,
			IPositionable plane,
			IEventSource barriers,
			int layer,
			IValueHolder3 draggedObject,
			s4dti.ThemeManager theme,
			Paths.LayoutEngine target)
		{
			this.PointUnit = (s4dtg.Alignment2)0;
			this.layer = layer;
			this.pointOfInterest = pointOfInterest;
			this.plane = plane;
			this.barriers = barriers;
			this.draggedObject = draggedObject;
			this.theme = theme;
			this.target = target;
			this.barriers.SegmentsChanged += this.UpdateLine;
			this.pointOfInterest.Body.Changed += this.UpdateLine;
			this.pointOfInterest.StateChanged += this.OnStateChanged;
			this.plane.Moved += this.UpdateLine;
			this.draggedObject.ValueChanged += this.OnDraggedObjectChanged;
			this.target.Frame.Changed += this.UpdateLine;
			this.theme.ThemeChanged += this.OnThemeChanged;
			this.theme.ThemeIdsChanged += this.OnThemeColorsChanged;
			// Visibility is set before the line so that UpdateLine sees the current state.
			this.UpdateVisibility();
			this.UpdateLine();
		}

		private void UpdateVisibility()
			=> this.IsVisible = this.pointOfInterest.IsVisible;

		public override int Depth => this.layer;

		public override ICollection<s4dtg.IDrawable> Lines => this.lines;

		public override s4dtg.Alignment2 LineWidthUnit => (s4dtg.Alignment2)1;
		public override s4dtg.Alignment2 ImageSizeUnit => (s4dtg.Alignment2)0;
		public override s4dtg.Alignment2 TextSizeUnit => (s4dtg.Alignment2)0;
		public override s4dr.HighlightState Highlight => this.handleState;

		public void Dispose()
		{
			this.pointOfInterest.Body.Changed -= this.UpdateLine;
			this.pointOfInterest.StateChanged -= this.OnStateChanged;
			this.plane.Moved -= this.UpdateLine;
			this.target.Frame.Changed -= this.UpdateLine;
			this.draggedObject.ValueChanged -= this.OnDraggedObjectChanged;
			this.barriers.SegmentsChanged -= this.UpdateLine;
			this.theme.ThemeChanged -= this.OnThemeChanged;
			this.theme.ThemeIdsChanged -= this.OnThemeColorsChanged;
		}

		/// <summary>
		/// Getting the outflow direction for plotting Line 
		/// from the view to the point of interest by converting the viewpoint
		/// in mouse coordinates into local coordinates and subtracting the coordinates
		/// in local coordinates of the point of interest.
		/// 
		/// Computing a line starting from the point of interest(local) toward the outflow 
		/// direction. The barriers avoid us to create the line passing through the building or infrastructure.
		/// </summary>
		private void UpdateLine()
		{
			// The color for the light lines.
			this.lineColor = this.theme.GetColor("SideView_MouseHandleLine_Color");
			// Clears the lines before the visibility check, so a hidden point leaves no stale
			// line.
			this.lines.Clear();
			if (!this.pointOfInterest.IsVisible)
				return;
			// local coordinates.
			// The point of interest.
			var pointOfInterest = this.plane.Location.ProjectToPlane( this.pointOfInterest.Body.Inverse(this.pointOfInterest.Origin));
			// The view indicate a viewpoint.
			var p1 = this.plane.Location.ProjectToPlane(this.pointOfInterest.Body.Inverse(EventRunner.Point3D.Zero()));
			// The direction is the projected extent relative to the projected body origin, not to
			// the point of interest.
			var direction = this.plane.Location.ProjectToPlane(this.pointOfInterest.Body.Inverse(this.pointOfInterest.Extent)) - p1;
			// normalize it.
			direction = direction.Normalized();
			// Extending the indcator to the end of the plane.
			var p2 = pointOfInterest + direction * 200d;
			// mouse coordinates
			pointOfInterest = this.target.WorldMapping().Unmap(pointOfInterest);
			p2 = this.target.WorldMapping().Unmap(p2);
			// Considering obstacles.
			var s = new Paths.Interval(pointOfInterest, p2);
			s = PointSnapExtensions.ClampToSegments(this.barriers, s);
			IList<EventRunner.Point2D> points = new List<EventRunner.Point2D>();
			points.Add(this.target.WorldMapping().Map(s.Start));
			points.Add(this.target.WorldMapping().Map(s.End));
			// Handle state is updated before the width is chosen, since the width depends on it.
			UpdateHandleState();
			// A dragged object gets a line two pixels wide; otherwise it is one pixel.
			var multiplicator = this.handleState == (s4dr.HighlightState)2 ? 2 : 1;
			// create the light-line.
			this.lines.Add(new s4dtd.LineShape(points, this.lineColor, DisplayUnits.PixelSizeMeters * multiplicator, (s4dtg.FillMode)0, (s4dtg.LineEnd)1));
			this.OnContentChanged();
		}

		private void UpdateHandleState()
		{
			var state = this.draggedObject.Value == this.pointOfInterest.Tag ? (s4dr.HighlightState)2: (s4dr.HighlightState)0;
			// Raises a change only when the state actually flips.
			if (state != this.handleState)
			{
				this.handleState = state;
				this.OnAppearanceChanged();
			}
		}

		private void OnStateChanged(Severity2 severity)
		{
			// Medium redraws the line and High re-evaluates visibility. Other severities are
			// ignored.
			if (severity == Severity2.Medium)
			{
				this.UpdateLine();
			}
			if (severity == Severity2.High)
			{
				this.UpdateVisibility();
			}
		}

		private void OnThemeChanged() => this.UpdateLine();
		private void OnThemeColorsChanged(IList<long> _) => this.UpdateLine();
		private void OnDraggedObjectChanged(object _) => this.UpdateLine();
	}

}
