using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using BRASATRA.Focus.Model;

namespace Licensing;
internal sealed class AnnulusSector : ArcZone
{
	private double innerRadius;

	private DraggableHandle innerRadiusHandle;

	private double baseInnerRadius;

	public override double DepthOffset
	{
		get
		{
			return innerRadius;
		}
		set
		{
			// Keeps the inner radius between 0.5 and Scale - 0.5, so the ring is never thinner
			// than 0.5. With Scale 10, a request of 0 gives 0.5 and a request of 12 gives 9.5.
			innerRadius = Math.Min(Math.Max(0.5, value), Scale - 0.5);
			RaiseFlags(AudienceZone.ZoneChangeFlags.LayoutChanged);
		}
	}

	public override double Scale
	{
		get
		{
			return base.Scale;
		}
		set
		{
			// Keeps the outer radius at least 0.5 beyond the inner one. With DepthOffset 20, a
			// request of 5 gives 20.5.
			base.Scale = Math.Max(DepthOffset + 0.5, value);
		}
	}

	public override double Thickness
	{
		get
		{
			// This is the radial depth of the ring: Scale 50 with DepthOffset 20 gives 30. The
			// setter keeps the inner radius and moves the outer one.
			return Scale - DepthOffset;
		}
		set
		{
			Scale = DepthOffset + value;
		}
	}

	protected override double BaseX
	{
		get
		{
			// The base point is the midpoint between the inner arc's middle and the orientation
			// handle.
			return (RadialStartX + OrientationHandleX) / 2.0;
		}
		set
		{
			// Shifts the centre by the same amount, so every derived point moves with it while
			// radii and angles stay the same.
			double delta = value - BaseX;
			CenterX = base.CenterX + delta;
		}
	}

	protected override double BaseY
	{
		get
		{
			return (RadialStartY + OrientationHandleY) / 2.0;
		}
		set
		{
			double delta = value - BaseY;
			Anchor2 = base.Anchor2 + delta;
		}
	}

	public double InnerStartX
	{
		get
		{
			// The inner start lies at Rotation minus half the Span. With Rotation 90° and Span
			// 60°, that is 60° on the inner circle.
			return base.CenterX + DepthOffset * Math.Cos(base.Rotation.Radians - Span.Radians / 2.0);
		}
		set
		{
			double delta = value - InnerStartX;
			CenterX = base.CenterX + delta;
		}
	}

	public double InnerStartY
	{
		get
		{
			return base.Anchor2 + DepthOffset * Math.Sin(base.Rotation.Radians - Span.Radians / 2.0);
		}
		set
		{
			double delta = value - InnerStartY;
			Anchor2 = base.Anchor2 + delta;
		}
	}

	public double InnerEndX
	{
		get
		{
			return base.CenterX + DepthOffset * Math.Cos(base.Rotation.Radians + Span.Radians / 2.0);
		}
		set
		{
			double delta = value - InnerEndX;
			CenterX = base.CenterX + delta;
		}
	}

	public double InnerEndY
	{
		get
		{
			return base.Anchor2 + DepthOffset * Math.Sin(base.Rotation.Radians + Span.Radians / 2.0);
		}
		set
		{
			double delta = value - InnerEndY;
			Anchor2 = base.Anchor2 + delta;
		}
	}

	public double RadialStartX
	{
		get
		{
			return base.CenterX + DepthOffset * base.Rotation.Cos;
		}
		set
		{
			double delta = value - RadialStartX;
			CenterX = base.CenterX + delta;
		}
	}

	public double RadialStartY
	{
		get
		{
			return base.Anchor2 + DepthOffset * base.Rotation.Sin;
		}
		set
		{
			double delta = value - RadialStartY;
			Anchor2 = base.Anchor2 + delta;
		}
	}

	public override double Width
	{
		get
		{
			return RadialStartX;
		}
		set
		{
			RadialStartX = value;
		}
	}

	public override double Height
	{
		get
		{
			return RadialStartY;
		}
		set
		{
			RadialStartY = value;
		}
	}

	public PointF InnerStartPoint
	{
		get
		{
			return new PointF((float)InnerStartX, (float)InnerStartY);
		}
		set
		{
			InnerStartX = value.X;
			InnerStartY = value.Y;
		}
	}

	public PointF InnerEndPoint
	{
		get
		{
			return new PointF((float)InnerEndX, (float)InnerEndY);
		}
		set
		{
			InnerEndX = value.X;
			InnerEndY = value.Y;
		}
	}

	public PointF RadialStartPoint
	{
		get
		{
			return new PointF((float)RadialStartX, (float)RadialStartY);
		}
		set
		{
			RadialStartX = value.X;
			RadialStartY = value.Y;
		}
	}

	public override double Angle2
	{
		get
		{
			return InnerStartX;
		}
		set
		{
			InnerStartX = value;
		}
	}

	public override double Opacity
	{
		get
		{
			return InnerStartY;
		}
		set
		{
			InnerStartY = value;
		}
	}

	public override double Margin
	{
		get
		{
			return InnerEndX;
		}
		set
		{
			InnerEndX = value;
		}
	}

	public override double Padding
	{
		get
		{
			return InnerEndY;
		}
		set
		{
			InnerEndY = value;
		}
	}

	public override Persistence2.Segment StartAnchor => new Persistence2.Segment(InnerStartPoint, OuterStartPoint);

	public override Persistence2.Segment EndAnchor => new Persistence2.Segment(InnerEndPoint, OuterEndPoint);

	public override PointF[] ArcPoints => new PointF[4] { InnerStartPoint, OuterStartPoint, OuterEndPoint, OuterStartPoint };

	internal DraggableHandle InnerRadiusHandle
	{
		get
		{
			return innerRadiusHandle;
		}
		private set
		{
			innerRadiusHandle = value;
		}
	}

	internal double BaseInnerRadius
	{
		get
		{
			return baseInnerRadius;
		}
		set
		{
			baseInnerRadius = value;
		}
	}

	public AnnulusSector()
	{
		// NaN means no drag is in progress. HandleDragMove takes the value on the first move.
		BaseInnerRadius = double.NaN;
		InitializeDefaults();
		InnerRadiusHandle = new DraggableHandle(0.0, 0.0, RunState.Idle, this, false);
		InnerRadiusHandle.DragEnded += ApplyResize;
		InnerRadiusHandle.Moved += HandleDragMove;
	}

	public AnnulusSector(double x, double y, double scale, global::Geometry.Angle2 rotation, global::Geometry.Angle2 span, double depthOffset)
		: this()
	{
		// Rotation, Scale and Span are set before DepthOffset because DepthOffset is clamped
		// against Scale. BaseX and BaseY come last because their getters read all four.
		Rotation = rotation;
		Scale = scale;
		Span = span;
		DepthOffset = depthOffset;
		BaseX = x;
		BaseY = y;
		GetHandles();
	}

	public override string GetTypeName()
	{
		return "Annulus";
	}

	public override object SaveState()
	{
		// Builds a separate instance from the current values, then copies the shared attributes
		// onto it.
		AnnulusSector copy = new AnnulusSector(BaseX, BaseY, Scale, base.Rotation.Clone(), Span.Clone(), DepthOffset);
		base.Geometry.CopyAttributesTo(copy);
		return copy;
	}

	public override GraphicsPath BuildPath()
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// The inner arc starts at the end angle and sweeps backwards by the span. The line and
		// outer arc then continue from where it stops, and CloseFigure joins the outer end back to
		// the inner start.
		graphicsPath.AddArc((float)(base.CenterX - innerRadius), (float)(base.Anchor2 - innerRadius), 2f * (float)innerRadius, 2f * (float)innerRadius, (float)(base.Rotation.Degrees + (float)Span.Degrees / 2f), -(float)Span.Degrees);
		graphicsPath.AddLine((float)Angle2, (float)Opacity, (float)Stroke, (float)Tilt);
		graphicsPath.AddArc((float)(base.CenterX - base.Scale), (float)(base.Anchor2 - base.Scale), 2f * (float)base.Scale, 2f * (float)base.Scale, (float)base.Rotation.Degrees - (float)Span.Degrees / 2f, (float)Span.Degrees);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	public override List<GraphicsPath> BuildPaths(double x, double y, global::Geometry.Angle2 angle)
	{
		// Collects where the line crosses the outer arc, the inner arc and both radial edges. Each
		// arc search starts at Rotation minus half the Span.
		List<PointF> points = AudioCoverage.Geometry.CircleLineIntersections(x, y, angle, base.CenterX, base.Anchor2, Scale, new global::Geometry.Angle2(base.Rotation.Degrees - Span.Degrees / 2.0), Span);
		foreach (PointF item in AudioCoverage.Geometry.CircleLineIntersections(x, y, angle, base.CenterX, base.Anchor2, DepthOffset, new global::Geometry.Angle2(base.Rotation.Degrees - Span.Degrees / 2.0), Span))
		{
			points.Add(item);
		}
		PointF startCrossing = AudioCoverage.Geometry.IntersectSegmentLine(x, y, angle, InnerStartX, InnerStartY, StartPointX, StartPointY);
		if (!float.IsNaN(startCrossing.X) && !float.IsNaN(startCrossing.Y))
		{
			points.Add(startCrossing);
		}
		PointF endCrossing = AudioCoverage.Geometry.IntersectSegmentLine(x, y, angle, InnerEndX, InnerEndY, EndPointX, EndPointY);
		// When other crossings exist, an end crossing that equals the start crossing is skipped so
		// the same point is not counted twice.
		if (!float.IsNaN(endCrossing.X) && !float.IsNaN(endCrossing.Y) && (points.Count == 0 || startCrossing != endCrossing))
		{
			points.Add(endCrossing);
		}
		List<GraphicsPath> paths = new List<GraphicsPath>();
		if (points.Count == 0)
		{
			return paths;
		}
		// An odd count is made even by repeating the last point.
		if (points.Count % 2 > 0)
		{
			points.Add(points[points.Count - 1]);
		}
		// Sorts the crossings with Paths.AngleCalculator.Compare before neighbours are paired.
		points.Sort(Paths.AngleCalculator.Compare);
		AddVisibleSegments(x, y, angle, points, paths);
		return paths;
	}

	/// <summary>
	/// Each pair of neighbouring crossings whose midpoint lies inside the ring becomes a line
	/// projected onto the cut axis. Crossings left without an inside neighbour become zero-length
	/// paths.
	/// </summary>
	private void AddVisibleSegments(double x, double y, global::Geometry.Angle2 angle, IList<PointF> points, IList<GraphicsPath> paths)
	{
		// Starts as true so the first point is not emitted alone before any pair has been tested.
		bool previousInside = true;
		for (int i = 1; i < points.Count; i++)
		{
			if (ContainsPoint((points[i].X + points[i - 1].X) / 2f, (points[i].Y + points[i - 1].Y) / 2f))
			{
				paths.Add(new GraphicsPath());
				PointF from = AudioCoverage.Geometry.ProjectPointOnAxis(points[i - 1].X, points[i - 1].Y, 0.0, x, y, angle);
				PointF to = AudioCoverage.Geometry.ProjectPointOnAxis(points[i].X, points[i].Y, 0.0, x, y, angle);
				paths[paths.Count - 1].AddLine(from.X, from.Y, to.X, to.Y);
				previousInside = true;
				continue;
			}
			if (!previousInside)
			{
				paths.Add(new GraphicsPath());
				PointF single = AudioCoverage.Geometry.ProjectPointOnAxis(points[i - 1].X, points[i - 1].Y, 0.0, x, y, angle);
				paths[paths.Count - 1].AddLine(single.X, single.Y, single.X, single.Y);
			}
			// The last point has no later partner, so it is emitted alone when its pair lies
			// outside.
			if (i == points.Count - 1)
			{
				paths.Add(new GraphicsPath());
				PointF last = AudioCoverage.Geometry.ProjectPointOnAxis(points[i].X, points[i].Y, 0.0, x, y, angle);
				paths[paths.Count - 1].AddLine(last.X, last.Y, last.X, last.Y);
			}
			previousInside = false;
		}
	}

	protected override void ReadProfile(Persistence2.IValueStore store, string prefix)
	{
		// Writes the field directly, so neither the clamp nor the layout flag applies. If the key
		// is absent, the current value is kept. This runs before the base read.
		innerRadius = store.ReadDouble(prefix + ".InnerRadius", DepthOffset);
		base.ReadProfile(store, prefix);
	}

	public override void WriteState(Persistence2.IValueStore store, string prefix)
	{
		base.WriteState(store, prefix);
		store.WriteDouble(prefix + ".InnerRadius", DepthOffset);
	}

	protected override void InitializeDefaults()
	{
		base.InitializeDefaults();
		// Sets the field directly so defaults do not raise change flags.
		innerRadius = 20.0;
	}

	public override double GetAreaScale(IShapeModel model)
	{
		return InnerStartX + model.StartDistance * Math.Cos(base.Rotation.Radians - Span.Radians / 2.0);
	}

	public override double GetAreaWidth(IShapeModel model)
	{
		return InnerStartY + model.StartDistance * Math.Sin(base.Rotation.Radians - Span.Radians / 2.0);
	}

	public override double GetAreaHeight(IShapeModel model)
	{
		return InnerEndX + model.StartDistance * Math.Cos(base.Rotation.Radians + Span.Radians / 2.0);
	}

	public override double GetAreaRotation(IShapeModel model)
	{
		return InnerEndY + model.StartDistance * Math.Sin(base.Rotation.Radians + Span.Radians / 2.0);
	}

	public override double GetAreaOffsetX(IShapeModel model)
	{
		return InnerStartX + model.EndDistance * Math.Cos(base.Rotation.Radians - Span.Radians / 2.0);
	}

	public override double GetAreaOffsetY(IShapeModel model)
	{
		return InnerStartY + model.EndDistance * Math.Sin(base.Rotation.Radians - Span.Radians / 2.0);
	}

	public override double GetAreaWeight(IShapeModel model)
	{
		return InnerEndX + model.EndDistance * Math.Cos(base.Rotation.Radians + Span.Radians / 2.0);
	}

	public override double GetAreaDepth(IShapeModel model)
	{
		return InnerEndY + model.EndDistance * Math.Sin(base.Rotation.Radians + Span.Radians / 2.0);
	}

	public override double GetAreaMargin(IShapeModel model)
	{
		return base.CenterX + (model.StartDistance + DepthOffset) * base.Rotation.Cos;
	}

	public override double GetAreaPadding(IShapeModel model)
	{
		return base.Anchor2 + (model.StartDistance + DepthOffset) * base.Rotation.Sin;
	}

	public override double GetAreaStroke(IShapeModel model)
	{
		return base.CenterX + (model.EndDistance + DepthOffset) * base.Rotation.Cos;
	}

	public override double GetAreaTilt(IShapeModel model)
	{
		return base.Anchor2 + (model.EndDistance + DepthOffset) * base.Rotation.Sin;
	}

	protected override void SyncDragHandle()
	{
		base.SyncDragHandle();
		InnerRadiusHandle.X = RadialStartX;
		InnerRadiusHandle.Y = RadialStartY;
		InnerRadiusHandle.angleSnap = true;
		InnerRadiusHandle.Rotation.Degrees = base.Rotation.Degrees;
	}

	protected override void HandleDragMove(object sender, double x, double y, bool mirrored, PointConstraint constraint, ProjectChangedStage stage)
	{
		// Each drag-start value is captured only while it is still unset, so the whole drag
		// measures from its first move.
		if (double.IsNaN(BaseInnerRadius))
		{
			BaseInnerRadius = DepthOffset;
		}
		if (double.IsNaN(DragStartX))
		{
			DragStartX = base.CenterX;
		}
		if (double.IsNaN(DragStartY))
		{
			DragStartY = base.Anchor2;
		}
		if (DragStartSpan.IsUndefined)
		{
			DragStartSpan = Span.Clone();
		}
		if (DragStartRotation.IsUndefined)
		{
			DragStartRotation = base.Rotation.Clone();
		}
		if (double.IsNaN(DragStartScale))
		{
			DragStartScale = Scale;
		}
		if (sender == InnerRadiusHandle)
		{
			DragInnerRadius(x, y, mirrored, constraint, stage);
		}
		else
		{
			base.HandleDragMove(sender, x, y, mirrored, constraint, stage);
		}
	}

	private void DragInnerRadius(double x, double y, bool mirrored, PointConstraint constraint, ProjectChangedStage stage)
	{
		if (Layer == null)
		{
			Layer = base.Geometry.FindLayer(this);
		}
		double angleDifference = Math.Atan2(y - base.Anchor2, x - base.CenterX) - Math.Atan2(BaseY - base.Anchor2, BaseX - base.CenterX);
		// A pointer more than 90° away from the base direction, on either side, collapses the
		// inner radius. The setter turns the 0 into 0.5.
		if ((angleDifference > Math.PI / 2.0 && angleDifference < Math.PI * 3.0 / 2.0) || (angleDifference < -Math.PI / 2.0 && angleDifference > -Math.PI * 3.0 / 2.0))
		{
			DepthOffset = 0.0;
		}
		else
		{
			// Uses the pointer's distance from the centre, capped at Scale - 0.5.
			DepthOffset = Math.Min(Scale - 0.5, Math.Sqrt((x - base.CenterX) * (x - base.CenterX) + (y - base.Anchor2) * (y - base.Anchor2)));
		}
		// Subtracts the constraint's result for the two radial edges and the middle segment from
		// the radius.
		DepthOffset -= PointConstraint.EvaluateFlagged(constraint, new Persistence2.Segment[3]
		{
			new Persistence2.Segment(OuterStartPoint, InnerStartPoint),
			new Persistence2.Segment(OuterMidPoint, OffsetPoint),
			new Persistence2.Segment(OuterEndPoint, InnerEndPoint)
		}, true, Alignment2.Left);
		if (base.Geometry != null)
		{
			base.Geometry.NotifyEdited(this, stage);
		}
		// When mirrored, the outer radius shrinks by as much as the inner radius grew.
		// DragStartScale 50, BaseInnerRadius 20 and a new radius of 25 give Scale 45.
		Scale = ((!mirrored) ? DragStartScale : (DragStartScale - (DepthOffset - BaseInnerRadius)));
		NotifyChanged(InnerRadiusHandle.ResolveTag(), AudienceZoneChangedTypes.Size, stage);
		RaiseFlags(AudienceZone.ZoneChangeFlags.PositionXChanged | AudienceZone.ZoneChangeFlags.PositionYChanged | AudienceZone.ZoneChangeFlags.VisibilityChanged);
	}

	internal override List<DraggableHandle> GetDragHandles()
	{
		List<DraggableHandle> handles = base.GetDragHandles();
		handles.Add(InnerRadiusHandle);
		return handles;
	}

	private bool ContainsPoint(double x, double y)
	{
		double dx = x - base.CenterX;
		double dy = y - base.Anchor2;
		double distance = Math.Sqrt(dx * dx + dy * dy);
		double angle = Math.Atan2(dy, dx);
		// A negative span swaps start and end, so the range test always runs from low to high.
		double startAngle = ((!(Span.Radians >= 0.0)) ? (base.Rotation.Radians + Span.Radians / 2.0) : (base.Rotation.Radians - Span.Radians / 2.0));
		double endAngle = ((!(Span.Radians >= 0.0)) ? (base.Rotation.Radians - Span.Radians / 2.0) : (base.Rotation.Radians + Span.Radians / 2.0));
		bool inRange = angle >= startAngle && angle <= endAngle;
		// Atan2 only returns values from -π to π, but the sector bounds can lie outside that
		// range. Testing one turn up and one turn down covers bounds that wrap.
		bool inRangeNextTurn = angle >= startAngle + Math.PI * 2.0 && angle <= endAngle + Math.PI * 2.0;
		bool inRangePreviousTurn = angle >= startAngle - Math.PI * 2.0 && angle <= endAngle - Math.PI * 2.0;
		bool inSector = inRange || inRangeNextTurn || inRangePreviousTurn;
		// Points exactly on either circle or either edge count as inside.
		return distance >= DepthOffset && distance <= Scale && inSector;
	}
}
