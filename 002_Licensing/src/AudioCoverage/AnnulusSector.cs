/*
 * Models a ring sector around the centre (PositionX, PositionY): the area between an inner radius
 * (DepthOffset) and an outer radius (Scale), across SweepAngle centred on Orientation. Its corner
 * and axis points are computed from the centre, the two radii and the angles, and setting any of
 * them moves the centre by the same amount instead of reshaping the sector. BuildPath draws the
 * outline, and BuildPaths cuts a line into the pieces that fall inside the sector, using
 * ContainsPoint. An extra drag handle sits on the inner radius: SyncDragHandle places it,
 * HandleDragMove records the starting values of a drag, and DragInnerRadius resizes. The inner
 * radius is saved and loaded under the prefix plus ".InnerRadius".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using BRASATRA.Focus.Model;

namespace Licensing;
internal sealed class AnnulusSector : ArcZone
{
	/// <summary>
	/// Inner radius. Setting DepthOffset keeps it at least 0.5 and at least 0.5 below Scale.
	/// ReadProfile and InitializeDefaults write this field directly, so those writes skip the
	/// limits.
	/// </summary>
	private double innerRadius;

	private DraggableHandle innerRadiusHandle;

	/// <summary>
	/// Inner radius when the current drag began. NaN means no value has been recorded yet.
	/// </summary>
	private double baseInnerRadius;

	public override double DepthOffset
	{
		get
		{
			return innerRadius;
		}
		set
		{
			// With Scale 50: a value of 60 gives 49.5, and a value of 0 gives 0.5. If Scale is
			// below 1, the upper limit wins: Scale 0.8 gives 0.3.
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
			// Keeps the outer radius at least 0.5 above the inner radius. With DepthOffset 20,
			// setting 10 gives 20.5.
			base.Scale = Math.Max(DepthOffset + 0.5, value);
		}
	}

	public override double Thickness
	{
		get
		{
			return Scale - DepthOffset;
		}
		set
		{
			// Only the outer radius changes. With DepthOffset 20, a Thickness of 30 sets Scale to
			// 50.
			Scale = DepthOffset + value;
		}
	}

	protected override double BaseX
	{
		get
		{
			// Midpoint between the inner point on the orientation axis and OrientationHandleX. The
			// setter works out how far this point moves and moves PositionX by the same amount.
			return (RadialStartX + OrientationHandleX) / 2.0;
		}
		set
		{
			double delta = value - BaseX;
			PositionX = base.PositionX + delta;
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
			PositionY = base.PositionY + delta;
		}
	}

	public double InnerStartX
	{
		get
		{
			// The inner start lies at Orientation minus half the SweepAngle. With Orientation 90° and SweepAngle
			// 60°, that is 60° on the inner circle.
			return base.PositionX + DepthOffset * Math.Cos(base.Orientation.Radians - SweepAngle.Radians / 2.0);
		}
		set
		{
			double delta = value - InnerStartX;
			PositionX = base.PositionX + delta;
		}
	}

	public double InnerStartY
	{
		get
		{
			// Same angle as InnerStartX, here for the y coordinate.
			return base.PositionY + DepthOffset * Math.Sin(base.Orientation.Radians - SweepAngle.Radians / 2.0);
		}
		set
		{
			double delta = value - InnerStartY;
			PositionY = base.PositionY + delta;
		}
	}

	public double InnerEndX
	{
		get
		{
			// The inner end point sits at Orientation plus half the SweepAngle, the mirror of the
			// inner start point.
			return base.PositionX + DepthOffset * Math.Cos(base.Orientation.Radians + SweepAngle.Radians / 2.0);
		}
		set
		{
			double delta = value - InnerEndX;
			PositionX = base.PositionX + delta;
		}
	}

	public double InnerEndY
	{
		get
		{
			return base.PositionY + DepthOffset * Math.Sin(base.Orientation.Radians + SweepAngle.Radians / 2.0);
		}
		set
		{
			double delta = value - InnerEndY;
			PositionY = base.PositionY + delta;
		}
	}

	public double RadialStartX
	{
		get
		{
			// Point on the inner circle along the orientation axis. The inner radius handle is
			// placed here.
			return base.PositionX + DepthOffset * base.Orientation.Cosine;
		}
		set
		{
			double delta = value - RadialStartX;
			PositionX = base.PositionX + delta;
		}
	}

	public double RadialStartY
	{
		get
		{
			return base.PositionY + DepthOffset * base.Orientation.Sine;
		}
		set
		{
			double delta = value - RadialStartY;
			PositionY = base.PositionY + delta;
		}
	}

	public override double Width
	{
		get
		{
			// Width and Height return the x and y coordinates of the radial start point. Setting
			// them moves the whole sector.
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
			// Angle2, Opacity, Margin and Padding return the x and y coordinates of the inner
			// start and inner end points. BuildPath reads Angle2 and Opacity as the start of its
			// connecting line.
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

	public override Persistence2.Segment StartAnchor => new Persistence2.Segment(InnerStartPoint, StartPoint);

	public override Persistence2.Segment EndAnchor => new Persistence2.Segment(InnerEndPoint, EndPoint);

	/// <summary>
	/// Corner order: inner start, outer start, outer end, inner end.
	/// </summary>
	public override PointF[] ArcPoints => new PointF[4] { InnerStartPoint, StartPoint, EndPoint, InnerEndPoint };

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
		// Setting this to NaN makes the first HandleDragMove call record the inner radius.
		BaseInnerRadius = double.NaN;
		InitializeDefaults();
		// Moves of the inner radius handle go to HandleDragMove, and the end of a drag goes to
		// ApplyResize.
		InnerRadiusHandle = new DraggableHandle(0.0, 0.0, RunState.Idle, this, false);
		InnerRadiusHandle.DragEnded += ApplyResize;
		InnerRadiusHandle.Moved += HandleDragMove;
	}

	public AnnulusSector(double x, double y, double scale, global::Geometry.Angle2 rotation, global::Geometry.Angle2 span, double depthOffset)
		: this()
	{
		// Orientation, Scale and SweepAngle are set before DepthOffset because DepthOffset is clamped
		// against Scale. BaseX and BaseY come last because their getters read all four. The inner
		// radius is cleared first, so Scale is not held above the default inner radius of 20.
		Orientation = rotation;
		innerRadius = 0.0;
		Scale = scale;
		SweepAngle = span;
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
		// Rebuilds the sector through the full constructor from the current BaseX, BaseY, radii
		// and angle copies, then passes the copy to base.Geometry.Transform2.
		AnnulusSector copy = new AnnulusSector(BaseX, BaseY, Scale, base.Orientation.Copy(), SweepAngle.Copy(), DepthOffset);
		base.Geometry.Transform2(copy);
		return copy;
	}

	public override GraphicsPath BuildPath()
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// Inner arc: starts at Orientation plus half the sweep and runs back across the sweep,
		// ending at the inner start angle.
		graphicsPath.AddArc((float)(base.PositionX - innerRadius), (float)(base.PositionY - innerRadius), 2f * (float)innerRadius, 2f * (float)innerRadius, (float)(base.Orientation.Degrees + (float)SweepAngle.Degrees / 2f), -(float)SweepAngle.Degrees);
		// Line from the inner start point to the point given by Stroke and Tilt.
		graphicsPath.AddLine((float)Angle2, (float)Opacity, (float)Stroke, (float)Tilt);
		// Outer arc from Orientation minus half the sweep, forward across the sweep. CloseFigure
		// then closes the outline back to the start of the inner arc.
		graphicsPath.AddArc((float)(base.PositionX - base.Scale), (float)(base.PositionY - base.Scale), 2f * (float)base.Scale, 2f * (float)base.Scale, (float)base.Orientation.Degrees - (float)SweepAngle.Degrees / 2f, (float)SweepAngle.Degrees);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	public override List<GraphicsPath> BuildPaths(double x, double y, global::Geometry.Angle2 angle)
	{
		// Collects where the line crosses the outer arc, the inner arc and both radial edges. Each
		// arc search starts at Orientation minus half the SweepAngle.
		List<PointF> points = global::Licensing.Geometry.CircleLineIntersections(x, y, angle, base.PositionX, base.PositionY, Scale, new global::Geometry.Angle2(base.Orientation.Degrees - SweepAngle.Degrees / 2.0), SweepAngle);
		foreach (PointF item in global::Licensing.Geometry.CircleLineIntersections(x, y, angle, base.PositionX, base.PositionY, DepthOffset, new global::Geometry.Angle2(base.Orientation.Degrees - SweepAngle.Degrees / 2.0), SweepAngle))
		{
			points.Add(item);
		}
		PointF startCrossing = global::Licensing.Geometry.IntersectSegmentLine(x, y, angle, InnerStartX, InnerStartY, StartPointX, StartPointY);
		if (!float.IsNaN(startCrossing.X) && !float.IsNaN(startCrossing.Y))
		{
			points.Add(startCrossing);
		}
		PointF endCrossing = global::Licensing.Geometry.IntersectSegmentLine(x, y, angle, InnerEndX, InnerEndY, EndPointX, EndPointY);
		// The end crossing is not added when it equals the start crossing and the list already
		// holds points, so a point shared by both edges is counted once.
		if (!float.IsNaN(endCrossing.X) && !float.IsNaN(endCrossing.Y) && (points.Count == 0 || startCrossing != endCrossing))
		{
			points.Add(endCrossing);
		}
		List<GraphicsPath> paths = new List<GraphicsPath>();
		if (points.Count == 0)
		{
			return paths;
		}
		if (points.Count % 2 > 0)
		{
			// An odd count has its last crossing repeated so the points pair up. Three crossings
			// become four.
			points.Add(points[points.Count - 1]);
		}
		// Sorts the crossings with GeometryMath.ComparePoints before neighbours are paired.
		points.Sort(global::Geometry.GeometryMath.ComparePoints);
		AddVisibleSegments(x, y, angle, points, paths);
		return paths;
	}

	private void AddVisibleSegments(double x, double y, global::Geometry.Angle2 angle, IList<PointF> points, IList<GraphicsPath> paths)
	{
		// Starts as true, so the first crossing is not drawn as a lone point when the first pair
		// lies outside.
		bool previousInside = true;
		for (int i = 1; i < points.Count; i++)
		{
			// Each pair of neighbouring crossings is tested at its midpoint. For crossings A, B,
			// C, D where only the midpoint of BC lies outside, AB and CD become two line paths.
			if (ContainsPoint((points[i].X + points[i - 1].X) / 2f, (points[i].Y + points[i - 1].Y) / 2f))
			{
				paths.Add(new GraphicsPath());
				PointF from = global::Licensing.Geometry.ProjectPointOnAxis(points[i - 1].X, points[i - 1].Y, 0.0, x, y, angle);
				PointF to = global::Licensing.Geometry.ProjectPointOnAxis(points[i].X, points[i].Y, 0.0, x, y, angle);
				paths[paths.Count - 1].AddLine(from.X, from.Y, to.X, to.Y);
				previousInside = true;
				continue;
			}
			if (!previousInside)
			{
				// Two outside pairs in a row leave points[i-1] with no segment, so it is drawn as
				// a zero-length line.
				paths.Add(new GraphicsPath());
				PointF single = global::Licensing.Geometry.ProjectPointOnAxis(points[i - 1].X, points[i - 1].Y, 0.0, x, y, angle);
				paths[paths.Count - 1].AddLine(single.X, single.Y, single.X, single.Y);
			}
			if (i == points.Count - 1)
			{
				// When the last pair lies outside, the final crossing gets its own zero-length
				// path. For two crossings A, B with the midpoint outside, only B is drawn.
				paths.Add(new GraphicsPath());
				PointF last = global::Licensing.Geometry.ProjectPointOnAxis(points[i].X, points[i].Y, 0.0, x, y, angle);
				paths[paths.Count - 1].AddLine(last.X, last.Y, last.X, last.Y);
			}
			previousInside = false;
		}
	}

	protected override void ReadProfile(Persistence2.IValueStore store, string prefix)
	{
		// Read before the base values load. If the key is absent, the current inner radius is
		// used.
		innerRadius = store.GetValue(prefix + ".InnerRadius", DepthOffset);
		base.ReadProfile(store, prefix);
	}

	public override void WriteState(Persistence2.IValueStore store, string prefix)
	{
		base.WriteState(store, prefix);
		// Written after the base values, under the same ".InnerRadius" key that ReadProfile reads.
		store.SetValue(prefix + ".InnerRadius", DepthOffset);
	}

	protected override void InitializeDefaults()
	{
		base.InitializeDefaults();
		innerRadius = 20.0;
	}

	public override double GetAreaScale(IShapeModel model)
	{
		// GetAreaScale, GetAreaWidth, GetAreaHeight and GetAreaRotation give the x and y
		// coordinates of points on the start and end radial edges, model.StartDistance beyond the
		// inner circle. The next four methods use model.EndDistance instead.
		return InnerStartX + model.StartDistance * Math.Cos(base.Orientation.Radians - SweepAngle.Radians / 2.0);
	}

	public override double GetAreaWidth(IShapeModel model)
	{
		return InnerStartY + model.StartDistance * Math.Sin(base.Orientation.Radians - SweepAngle.Radians / 2.0);
	}

	public override double GetAreaHeight(IShapeModel model)
	{
		return InnerEndX + model.StartDistance * Math.Cos(base.Orientation.Radians + SweepAngle.Radians / 2.0);
	}

	public override double GetAreaRotation(IShapeModel model)
	{
		return InnerEndY + model.StartDistance * Math.Sin(base.Orientation.Radians + SweepAngle.Radians / 2.0);
	}

	public override double GetAreaOffsetX(IShapeModel model)
	{
		return InnerStartX + model.EndDistance * Math.Cos(base.Orientation.Radians - SweepAngle.Radians / 2.0);
	}

	public override double GetAreaOffsetY(IShapeModel model)
	{
		return InnerStartY + model.EndDistance * Math.Sin(base.Orientation.Radians - SweepAngle.Radians / 2.0);
	}

	public override double GetAreaWeight(IShapeModel model)
	{
		return InnerEndX + model.EndDistance * Math.Cos(base.Orientation.Radians + SweepAngle.Radians / 2.0);
	}

	public override double GetAreaDepth(IShapeModel model)
	{
		return InnerEndY + model.EndDistance * Math.Sin(base.Orientation.Radians + SweepAngle.Radians / 2.0);
	}

	public override double GetAreaMargin(IShapeModel model)
	{
		// GetAreaMargin through GetAreaTilt give points on the orientation axis. With the centre
		// at (0, 0), Orientation 0, DepthOffset 20 and StartDistance 5, GetAreaMargin returns 25.
		return base.PositionX + (model.StartDistance + DepthOffset) * base.Orientation.Cosine;
	}

	public override double GetAreaPadding(IShapeModel model)
	{
		return base.PositionY + (model.StartDistance + DepthOffset) * base.Orientation.Sine;
	}

	public override double GetAreaStroke(IShapeModel model)
	{
		return base.PositionX + (model.EndDistance + DepthOffset) * base.Orientation.Cosine;
	}

	public override double GetAreaTilt(IShapeModel model)
	{
		return base.PositionY + (model.EndDistance + DepthOffset) * base.Orientation.Sine;
	}

	protected override void SyncDragHandle()
	{
		base.SyncDragHandle();
		InnerRadiusHandle.X = RadialStartX;
		InnerRadiusHandle.Y = RadialStartY;
		InnerRadiusHandle.angleSnap = true;
		// The handle faces the orientation axis and has angle snapping turned on.
		InnerRadiusHandle.Rotation.Degrees = base.Orientation.Degrees;
	}

	protected override void HandleDragMove(object sender, double x, double y, bool mirrored, PointConstraint constraint, ProjectChangedStage stage)
	{
		// The first move of any handle records the inner radius, centre, sweep, orientation and
		// outer radius. Any field that already holds a value is left as it is.
		if (double.IsNaN(BaseInnerRadius))
		{
			BaseInnerRadius = DepthOffset;
		}
		if (double.IsNaN(DragStartX))
		{
			DragStartX = base.PositionX;
		}
		if (double.IsNaN(DragStartY))
		{
			DragStartY = base.PositionY;
		}
		if (DragStartSweep.IsEmpty)
		{
			DragStartSweep = SweepAngle.Copy();
		}
		if (DragStartOrientation.IsEmpty)
		{
			DragStartOrientation = base.Orientation.Copy();
		}
		if (double.IsNaN(DragStartDepth))
		{
			DragStartDepth = Scale;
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
			// The layer is filled from base.Geometry.Transform only on the first resize that finds
			// it null.
			Layer = base.Geometry.Transform(this);
		}
		double angleDifference = Math.Atan2(y - base.PositionY, x - base.PositionX) - Math.Atan2(BaseY - base.PositionY, BaseX - base.PositionX);
		// The two Atan2 angles differ by somewhere between -2π and 2π. A difference between 90°
		// and 270° in either direction means the pointer is behind the centre, so the inner radius
		// drops to its minimum. The setter turns the 0 into 0.5.
		if ((angleDifference > Math.PI / 2.0 && angleDifference < Math.PI * 3.0 / 2.0) || (angleDifference < -Math.PI / 2.0 && angleDifference > -Math.PI * 3.0 / 2.0))
		{
			DepthOffset = 0.0;
		}
		else
		{
			// The inner radius is the pointer's distance from the centre, capped at 0.5 below the
			// outer radius. With the centre at (0, 0), Scale 50 and the pointer at (30, 40), the
			// distance is 50 and the result is 49.5.
			DepthOffset = Math.Min(Scale - 0.5, Math.Sqrt((x - base.PositionX) * (x - base.PositionX) + (y - base.PositionY) * (y - base.PositionY)));
		}
		// The value from PointConstraint.EvaluateFlagged for the two radial edges and the
		// orientation segment is subtracted from the new inner radius.
		DepthOffset -= PointConstraint.EvaluateFlagged(constraint, new Persistence2.Segment[3]
		{
			new Persistence2.Segment(StartPoint, InnerStartPoint),
			new Persistence2.Segment(OrientationPoint, OffsetPoint),
			new Persistence2.Segment(EndPoint, InnerEndPoint)
		}, true, Alignment2.Left);
		if (base.Geometry != null)
		{
			base.Geometry.ApplyChange(this, stage);
		}
		// When mirrored, the outer radius shrinks by as much as the inner radius grew.
		// DragStartDepth 50, BaseInnerRadius 20 and a new radius of 25 give Scale 45.
		Scale = ((!mirrored) ? DragStartDepth : (DragStartDepth - (DepthOffset - BaseInnerRadius)));
		NotifyChanged(InnerRadiusHandle.ResolveTag(), AudienceZoneChangedTypes.Size, stage);
		RaiseFlags(AudienceZone.ZoneChangeFlags.PositionXChanged | AudienceZone.ZoneChangeFlags.PositionYChanged | AudienceZone.ZoneChangeFlags.VisibilityChanged);
	}

	internal override List<DraggableHandle> GetDragHandles()
	{
		List<DraggableHandle> handles = base.GetDragHandles();
		// The inner radius handle comes after all the base handles.
		handles.Add(InnerRadiusHandle);
		return handles;
	}

	private bool ContainsPoint(double x, double y)
	{
		double dx = x - base.PositionX;
		double dy = y - base.PositionY;
		double distance = Math.Sqrt(dx * dx + dy * dy);
		double angle = Math.Atan2(dy, dx);
		// For a negative sweep the two edges swap, so startAngle is never above endAngle.
		double startAngle = ((!(SweepAngle.Radians >= 0.0)) ? (base.Orientation.Radians + SweepAngle.Radians / 2.0) : (base.Orientation.Radians - SweepAngle.Radians / 2.0));
		double endAngle = ((!(SweepAngle.Radians >= 0.0)) ? (base.Orientation.Radians - SweepAngle.Radians / 2.0) : (base.Orientation.Radians + SweepAngle.Radians / 2.0));
		bool inRange = angle >= startAngle && angle <= endAngle;
		// Atan2 returns values from -π to π, so the range is also tested one full turn up and
		// down. With Orientation 170° and sweep 40°, the range is 150° to 190°; a point at -175°
		// matches through the +2π test as 185°.
		bool inRangeNextTurn = angle >= startAngle + Math.PI * 2.0 && angle <= endAngle + Math.PI * 2.0;
		bool inRangePreviousTurn = angle >= startAngle - Math.PI * 2.0 && angle <= endAngle - Math.PI * 2.0;
		bool inSector = inRange || inRangeNextTurn || inRangePreviousTurn;
		// Both radius limits are inclusive, so points exactly on either arc count as inside.
		return distance >= DepthOffset && distance <= Scale && inSector;
	}
}
