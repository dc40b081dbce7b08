/*
 * Models a straight diagram line stored as two endpoint fields (x1, y1) and (x2, y2). The line's
 * centre, length, direction, handles, rotations and persistence are all derived from those four
 * numbers. Most setters that change geometry mark a lazily built direction vector dirty, and the
 * Direction getter recomputes its angle from the endpoints on the next read. GetHandles must run
 * before handle drags or arc drawing can do anything, because it creates the four handles and
 * wires their Moved and Released events into RouteHandleMove and OnHandleReleased. Geometry edits
 * end by calling RaiseChanged, which notifies both local subscribers and the base notification.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using S4.Drawing.TwoD;
using BRASATRA.Focus;
using BRASATRA.ObjectModel;
using Geometry;

partial class LineShape : IDiagramItem
{
	public LineShape(double x1, double y1, double x2, double y2, string label)
		: base()
	{
		this.rotationState = new Vector2D();
		this.x1 = x1;
		this.x2 = x2;
		this.y1 = y1;
		this.y2 = y2;
		this.Label = label;
		this.Layout = new LayoutBitmap();
	}

	public LineShape(double x1, double y1, double x2, double y2)
		: this(x1, y1, x2, y2, Strings.DefaultLineLabel)
	{
	}

	/// <summary>
	/// Gives a horizontal line of length 10 centred on the origin, from (-5, 0) to (5, 0).
	/// </summary>
	public LineShape(string label)
		: this(-5, 0, 5, 0, label)
	{
	}

	public LineShape()
		: this(Strings.DefaultLineLabel)
	{
	}

	/// <summary>
	/// The endpoints come only from Load here, which writes the fields directly. The zero-length
	/// guards in the coordinate setters therefore do not apply to loaded data.
	/// </summary>
	public LineShape(IPropertySink sink, string prefix)
	{
		this.rotationState = new Vector2D();
		this.Layout = new LayoutBitmap();
		this.Load(sink, prefix);
	}

	public LayoutBitmap Layout
	{
		get
		{
			return this.layout;
		}
		set
		{
			this.layout = value;
		}
	}

	public override string Label
	{
		get
		{
			return this.labelText;
		}

		set
		{
			this.labelText = value;
		}
	}

	public double X1
	{
		get
		{
			return this.x1;
		}

		set
		{
			// A new value is ignored when it would put the start exactly on the end. For example,
			// with the end at (5, 0) and y1 = 0, setting X1 = 5 leaves x1 unchanged. The other
			// three coordinate setters apply the same zero-length guard.
			if (value != this.x2 || this.y1 != this.y2)
			{
				this.x1 = value;
				if (this.directionVector != null)
				{
					this.directionVector.IsDirty = true;
				}
			}
		}
	}

	public double X2
	{
		get
		{
			return this.x2;
		}

		set
		{
			if (value != this.x1 || this.y1 != this.y2)
			{
				this.x2 = value;
				if (this.directionVector != null)
				{
					this.directionVector.IsDirty = true;
				}
			}
		}
	}

	public double Y1
	{
		get
		{
			return this.y1;
		}

		set
		{
			if (value != this.y2 || this.x1 != this.x2)
			{
				this.y1 = value;
				if (this.directionVector != null)
				{
					this.directionVector.IsDirty = true;
				}
			}
		}
	}

	public double Y2
	{
		get
		{
			return this.y2;
		}

		set
		{
			if (value != this.y1 || this.x1 != this.x2)
			{
				this.y2 = value;
				if (this.directionVector != null)
				{
					this.directionVector.IsDirty = true;
				}
			}
		}
	}

	private double DeltaX
	{
		get
		{
			return this.X2 - this.X1;
		}

		set
		{
			// This assigns through the guarded X2 setter, so a delta that would collapse the line
			// onto its start is dropped.
			this.X2 = this.X1 + value;
		}
	}

	private double DeltaY
	{
		get
		{
			return this.Y2 - this.Y1;
		}

		set
		{
			this.Y2 = this.Y1 + value;
		}
	}

	public double MidX
	{
		get
		{
			return (this.X1 + this.X2) / 2;
		}

		set
		{
			// Shifts both ends by the same amount, which keeps the length. For example, with x1 =
			// -5 and x2 = 5 (MidX 0), setting MidX = 3 gives x1 = -2 and x2 = 8.
			double dif = value - this.MidX;
			this.x1 += dif;
			this.x2 += dif;
			if (this.directionVector != null)
			{
				this.directionVector.IsDirty = true;
			}
		}
	}

	public double MidY
	{
		get
		{
			return (this.Y1 + this.Y2) / 2;
		}

		set
		{
			double dif = value - this.MidY;
			this.y1 += dif;
			this.y2 += dif;
			if (this.directionVector != null)
			{
				this.directionVector.IsDirty = true;
			}
		}
	}

	public double Length
	{
		get
		{
			return Math.Sqrt(this.DeltaX * this.DeltaX + this.DeltaY * this.DeltaY);
		}

		set
		{
			// Zero and negative lengths are ignored. The start stays fixed and the end is scaled
			// along the current direction: for a length of 10 set to 20, ctr = 2, so both deltas
			// double.
			if (value > 0)
			{
				var ctr = value / this.Length;
				this.DeltaX *= ctr;
				this.DeltaY *= ctr;
			}
		}
	}

	public Vector2D Direction
	{
		get
		{
			// The vector is built on first read by assigning through the setter. Later reads only
			// refresh its angle when an endpoint change has flagged it dirty.
			if (this.directionVector == null)
			{
				this.Direction = new Vector2D(this.DeltaY, this.DeltaX);
			}
			else if (this.directionVector.IsDirty)
			{
				this.directionVector.Radians = PointSorter.Angle(this.DeltaX, this.DeltaY);
			}
			return this.directionVector;
		}

		set
		{
			// Keeps the current length and points the line along the given vector from the fixed
			// start. The cached vector is created only if it does not exist yet.
			double val = this.Length;
			this.DeltaX = val * value.X;
			this.DeltaY = val * value.Y;
			if (this.directionVector == null)
			{
				this.directionVector = new Vector2D(this.DeltaY, this.DeltaX);
			}
		}
	}

	public System.Drawing.PointF StartPoint
	{
		get
		{
			return new System.Drawing.PointF((float)this.x1, (float)this.y1);
		}

		set
		{
			// Rejects a start that equals the current end, as the coordinate setters do, and
			// otherwise moves both start coordinates at once.
			if (value.X != this.x2 || value.Y != this.y2)
			{
				this.x1 = value.X;
				this.y1 = value.Y;
				if (this.directionVector != null)
				{
					this.directionVector.IsDirty = true;
				}
			}
		}
	}

	public System.Drawing.PointF EndPoint
	{
		get
		{
			return new System.Drawing.PointF((float)this.x2, (float)this.y2);
		}

		set
		{
			// Rejects an end that equals the current start.
			if (value.X != this.x1 || value.Y != this.y1)
			{
				this.x2 = value.X;
				this.y2 = value.Y;
				if (this.directionVector != null)
				{
					this.directionVector.IsDirty = true;
				}
			}
		}
	}

	public System.Drawing.PointF MidPoint
	{
		get
		{
			return new System.Drawing.PointF((float)this.MidX, (float)this.MidY);
		}

		set
		{
			this.MidX = value.X;
			this.MidY = value.Y;
		}
	}

	public LineSegment Segment
	{
		get
		{
			return new LineSegment(this.StartPoint, this.EndPoint);
		}
	}

	public override double CenterX
	{
		get
		{
			return this.MidX;
		}

		set
		{
			this.MidX = value;
		}
	}

	public override double CenterY
	{
		get
		{
			return this.MidY;
		}

		set
		{
			this.MidY = value;
		}
	}

	public override double StartX
	{
		get
		{
			return this.X1;
		}

		set
		{
			this.X1 = value;
		}
	}

	public override double StartY
	{
		get
		{
			return this.Y1;
		}

		set
		{
			this.Y1 = value;
		}
	}

	public override Vector2D Orientation
	{
		get
		{
			return this.Direction;
		}
	}

	public event ChangedEventHandler Changed
	{
		add
		{
			this.changedHandler += value;
		}

		remove
		{
			this.changedHandler -= value;
		}
	}

	public override GraphicsPath CreateLinePath()
	{
		var res = new GraphicsPath();
		res.AddLine((float)this.X1, (float)this.Y1, (float)this.X2, (float)this.Y2);
		return res;
	}

	public virtual IEnumerable<GraphicsPath> CreateParallelPaths(double offset)
	{
		// These are the cosine and sine of the direction turned back by a quarter turn, which is
		// the line's perpendicular.
		var vc = Math.Cos(this.Direction.Radians - Math.PI / 2);
		var vs = Math.Sin(this.Direction.Radians - Math.PI / 2);
		var res = new List<GraphicsPath>();
		var leads1 = new GraphicsPath();
		var leads2 = new GraphicsPath();
		// Each path is a segment of length 2 * offset, centred on one endpoint and running along
		// that perpendicular. For a direction of 0 radians, vc = 0 and vs = -1, so the first tick
		// runs from (X1, Y1 + offset) to (X1, Y1 - offset).
		leads1.AddLine((float)(this.X1 - offset * vc), (float)(this.Y1 - offset * vs), (float)(this.X1 + offset * vc), (float)(this.Y1 + offset * vs));
		leads2.AddLine((float)(this.X2 - offset * vc), (float)(this.Y2 - offset * vs), (float)(this.X2 + offset * vc), (float)(this.Y2 + offset * vs));
		res.Add(leads1);
		res.Add(leads2);
		return res;
	}

	public override string ToString()
	{
		return this.Label;
	}

	public static int CompareShapes(LineShape first, LineShape second)
	{
		// Orders by label using culture-sensitive comparison, and breaks ties with the string form
		// of Id.
		var val = string.Compare(first.Label, second.Label);
		if (val == 0)
		{
			val = string.Compare(first.Id.ToString(), second.Id.ToString());
		}
		return val;
	}

	public GraphicsPath CreateArcPath(double radius)
	{
		// The rotate handle exists only after GetHandles has run, so an empty path is returned
		// before then.
		if (this.rotateHandle == null)
		{
			return new GraphicsPath();
		}
		return ArcPathBuilder.Build(new System.Drawing.PointF((float)this.MidX, (float)this.MidY), new Vector2D(this.rotateHandle.Direction.Degrees - 180), radius);
	}

	public override List<ControlHandle> GetHandles()
	{
		var res = new List<ControlHandle>();
		// The four handles are created and wired once, and later calls reuse them. The centre
		// handle is hidden but still routed.
		if (this.centerHandle == null)
		{
			this.centerHandle = new ControlHandle(0, 0, HandleStyle.Default, this, false);
			this.centerHandle.Moved += this.RouteHandleMove;
			this.centerHandle.Released += this.OnHandleReleased;
			this.centerHandle.Visible = false;
			this.startHandle = new ControlHandle(0, 0, HandleStyle.Default, this, false);
			this.startHandle.Moved += this.RouteHandleMove;
			this.startHandle.Released += this.OnHandleReleased;
			this.endHandle = new ControlHandle(0, 0, HandleStyle.Default, this, false);
			this.endHandle.Moved += this.RouteHandleMove;
			this.endHandle.Released += this.OnHandleReleased;
			this.rotateHandle = new RotateHandle(0, 0, 20, this.Direction.Clone(), 1, this, false);
			this.rotateHandle.Moved += this.RouteHandleMove;
			this.rotateHandle.Released += this.OnHandleReleased;
		}
		// Repositions the handles to the current geometry before they are returned in the fixed
		// order centre, start, end, rotate.
		this.UpdateHandles();
		res.Add(this.centerHandle);
		res.Add(this.startHandle);
		res.Add(this.endHandle);
		res.Add(this.rotateHandle);
		return res;
	}

	public bool IsNear(System.Drawing.PointF point, double scale, double tolerance)
	{
		// Dividing by scale compares the distance in scaled units. For example, a distance of 6 at
		// scale 2 gives 3, which is near for tolerance 4.
		return PointSorter.DistanceToSegment(point, this.StartPoint, this.EndPoint) / scale < tolerance;
	}

	public override void Reshape(System.Drawing.PointF startPoint, System.Drawing.PointF endPoint, ConstraintSolver solver, bool snap)
	{
		this.X1 = (double)startPoint.X;
		this.Y1 = (double)startPoint.Y;
		// The end is snapped only against itself, with no segments, so the result differs from
		// endPoint only when the solver moves it.
		var end = ConstraintSolver.Snap(endPoint, solver, new[] { endPoint }, new LineSegment[0], SnapMode.Default);
		this.X2 = (double)end.X;
		this.Y2 = end.Y;
		// When no point snap happened, the direction is snapped instead, and the end is rebuilt
		// from the start at the same length.
		if (end == endPoint)
		{
			var l = this.Length;
			this.Direction.CopyFrom(ConstraintSolver.SnapDirection(solver, new[] { new LineSegment(startPoint, end) }, SnapMode.Default));
			this.x2 = this.x1 + l * this.Direction.X;
			this.y2 = this.y1 + l * this.Direction.Y;
		}
	}

	public virtual void RaiseChanged(object source, UpdateReason reason, DragMode mode)
	{
		if (this.changedHandler != null)
		{
			this.changedHandler(this, new ChangedEventArgs(source, reason, mode));
		}
		// Local Changed subscribers run first, then the base notification receives the reason as
		// an int.
		this.NotifyChanged(source, (int)reason, mode);
	}

	public override object Clone()
	{
		// Copies only the endpoints and label; the clone gets a fresh LayoutBitmap from the
		// constructor.
		return new LineShape(this.x1, this.y1, this.x2, this.y2, this.Label);
	}

	public override void Load(IPropertySink sink, string prefix)
	{
		base.Load(sink, prefix);
		this.Label = sink.Read(prefix + ".Label", Strings.DefaultLineLabel);
		// The defaults match the parameterless constructor's line from (-5, 0) to (5, 0).
		this.x1 = (double)sink.Read(prefix + ".X1", -5d);
		this.y1 = sink.Read(prefix + ".Y1", 0d);
		this.x2 = (double)sink.Read(prefix + ".X2", 5d);
		this.y2 = sink.Read(prefix + ".Y2", 0d);
		// The cached direction is marked stale because the fields were written without going
		// through the setters.
		if (this.directionVector != null)
		{
			this.directionVector.IsDirty = true;
		}
		this.Layout.Load(sink, prefix + ".LayoutBitmapSide");
	}

	public override void Save(IPropertySink sink, string prefix)
	{
		base.Save(sink, prefix);
		this.Layout.Save(sink, prefix + ".LayoutBitmapSide");
		sink.Write(prefix + ".Label", this.Label);
		sink.Write(prefix + ".X1", this.x1);
		sink.Write(prefix + ".Y1", this.y1);
		sink.Write(prefix + ".X2", this.x2);
		sink.Write(prefix + ".Y2", this.y2);
	}

	public override List<GraphicsPath> CreateOutline(double width, double height, Vector2D direction)
	{
		return new List<GraphicsPath>();
	}

	public override void RotateToReference()
	{
		// The centre is saved because rebuilding the end from the start moves the midpoint.
		var sc = this.CenterX;
		var sd = this.CenterY;
		var len = this.Length;
		// The new angle is the reference angle minus the current orientation, and the end is
		// placed at that angle from the start at the same length.
		var dif = Vector2D.Reference.Radians - this.Orientation.Radians;
		this.x2 = this.x1 + len * Math.Cos(dif);
		this.y2 = this.y1 + len * Math.Sin(dif);
		// Restoring the centre through CenterX/CenterY shifts both ends back and also marks the
		// cached direction dirty.
		this.CenterX = sc;
		this.CenterY = sd;
		this.RaiseChanged(null, UpdateReason.Geometry, DragMode.Programmatic);
	}

	public override void RotateNegated()
	{
		var sc = this.CenterX;
		var sd = this.CenterY;
		var len = this.Length;
		// Negates the current angle, with the same save-and-restore of the centre as the other
		// rotations.
		var dif = -this.Orientation.Radians;
		this.x2 = this.x1 + len * Math.Cos(dif);
		this.y2 = this.y1 + len * Math.Sin(dif);
		this.CenterX = sc;
		this.CenterY = sd;
		this.RaiseChanged(null, UpdateReason.Geometry, DragMode.Programmatic);
	}

	public override void RotateQuarterUp()
	{
		var sc = this.CenterX;
		var sd = this.CenterY;
		var len = this.Length;
		// Adds one right angle to the orientation.
		var dif = this.Orientation.Radians + Vector2D.RightAngle.Radians;
		this.x2 = this.x1 + len * Math.Cos(dif);
		this.y2 = this.y1 + len * Math.Sin(dif);
		this.CenterX = sc;
		this.CenterY = sd;
		this.RaiseChanged(null, UpdateReason.Geometry, DragMode.Programmatic);
	}

	public override void RotateQuarterDown()
	{
		var sc = this.CenterX;
		var sd = this.CenterY;
		var len = this.Length;
		// Subtracts one right angle from the orientation.
		var dif = this.Orientation.Radians - Vector2D.RightAngle.Radians;
		this.x2 = this.x1 + len * Math.Cos(dif);
		this.y2 = this.y1 + len * Math.Sin(dif);
		this.CenterX = sc;
		this.CenterY = sd;
		this.RaiseChanged(null, UpdateReason.Geometry, DragMode.Programmatic);
	}

	protected virtual void UpdateHandles()
	{
		// These handle fields are created in GetHandles, so this method depends on that having run
		// first.
		this.centerHandle.X = this.MidX;
		this.centerHandle.Y = this.MidY;
		this.startHandle.X = this.X1;
		this.startHandle.Y = this.Y1;
		this.endHandle.X = this.X2;
		this.endHandle.Y = this.Y2;
		this.rotateHandle.CenterX = this.MidX;
		this.rotateHandle.CenterY = this.MidY;
		this.rotateHandle.Radius = 15;
		// The rotate handle is realigned opposite the line's direction only after a release has
		// flagged rotationState. This keeps a drag in progress from being reset.
		if (this.rotationState.IsDirty)
		{
			this.rotateHandle.Direction.Degrees = this.Direction.Degrees + 180;
		}
	}

	protected override void OnHandleReleased(object handle, double x, double y, bool snap, ConstraintSolver solver)
	{
		// The final move is routed before the flag is set, so a finished rotation still compares
		// against the angle captured when the drag began.
		this.RouteHandleMove(handle, x, y, snap, solver, DragMode.Finished);
		this.rotationState.IsDirty = true;
	}

	protected virtual void RouteHandleMove(object handle, double x, double y, bool snap, ConstraintSolver solver, DragMode mode)
	{
		// The first three handles are matched by reference and the rotate handle by Equals. Any
		// other handle is ignored.
		if (handle == this.centerHandle)
		{
			this.MoveCenter(handle, x, y, solver, mode);
		}
		else if (handle == this.startHandle)
		{
			this.MoveStart(handle, x, y, solver, mode);
		}
		else if (handle == this.endHandle)
		{
			this.MoveEnd(handle, x, y, solver, mode);
		}
		else if (handle.Equals(this.rotateHandle))
		{
			this.RotateByHandle(handle, x, y, mode);
		}
	}

	private void RotateByHandle(object handle, double x, double y, DragMode mode)
	{
		double dx;
		double dy;
		Vector2D pointer;
		Vector2D snapped;
		Vector2D previous;
		double midX;
		double midY;
		double length;
		// Captures the handle's angle at the start of a drag. The finished drag raises Changed
		// only if the final angle differs from this value.
		if (this.rotationState.IsDirty)
		{
			this.rotationState.Degrees = this.rotateHandle.Direction.Degrees;
		}
		dx = x - this.MidX;
		dy = y - this.MidY;
		pointer = new Vector2D(dy, dx);
		pointer.Subtract(this.Direction);
		pointer.Subtract(Vector2D.Reference);
		// Rounds the pointer's relative angle to a multiple of 180, so the handle can only flip
		// sides. For example, 100 degrees gives 180 and 80 gives 0. Math.Round rounds half to
		// even, so 90 degrees gives 0.
		snapped = new Vector2D(Math.Round(pointer.Degrees / 180) * 180);
		previous = this.rotateHandle.Direction.Clone();
		this.rotateHandle.Direction.Degrees = this.Direction.Degrees + Vector2D.Reference.Degrees + snapped.Degrees;
		if (mode == DragMode.Finished)
		{
			midX = this.MidX;
			midY = this.MidY;
			length = this.Length;
			// On release, the line takes the direction opposite the handle, keeps its length from
			// the start, and then moves back to its old centre.
			this.Direction.Degrees = this.rotateHandle.Direction.Degrees + 180;
			this.x2 = this.x1 + length * this.Direction.X;
			this.y2 = this.y1 + length * this.Direction.Y;
			this.MidX = midX;
			this.MidY = midY;
			if (Math.Abs(this.rotationState.Degrees - this.rotateHandle.Direction.Degrees) > 0.001)
			{
				this.RaiseChanged(handle, UpdateReason.Geometry, mode);
			}
		}
		else if (Math.Abs(previous.Degrees - this.rotateHandle.Direction.Degrees) > 0.001)
		{
			this.RaiseChanged(handle, UpdateReason.Geometry, DragMode.InProgress);
		}
	}

	private void MoveEnd(object handle, double x, double y, ConstraintSolver solver, DragMode mode)
	{
		var tmp = new System.Drawing.PointF((float)x, (float)y);
		var end = ConstraintSolver.Snap(tmp, solver, new[] { tmp }, new LineSegment[0], SnapMode.Default);
		this.EndPoint = end;
		// If the solver left the point unchanged, the direction is snapped instead and the end is
		// rebuilt at the current length.
		if (end == tmp)
		{
			var l = this.Length;
			this.Direction.CopyFrom(ConstraintSolver.SnapDirection(solver, new[] { this.Segment }, SnapMode.Default));
			this.x2 = this.x1 + l * this.Direction.X;
			this.y2 = this.y1 + l * this.Direction.Y;
		}
		this.RaiseChanged(handle, UpdateReason.Geometry, mode);
	}

	private void MoveStart(object handle, double x, double y, ConstraintSolver solver, DragMode mode)
	{
		var tds = new System.Drawing.PointF((float)x, (float)y);
		// The end is remembered so the line can be shifted back onto it after the direction snap.
		var pts = this.EndPoint;
		var res = ConstraintSolver.Snap(tds, solver, new[] { tds }, new LineSegment[0], SnapMode.Default);
		this.StartPoint = res;
		if (res == tds)
		{
			var l = this.Length;
			this.Direction.CopyFrom(ConstraintSolver.SnapDirection(solver, new[] { this.Segment }, SnapMode.Default));
			this.x2 = this.x1 + l * this.Direction.X;
			this.y2 = this.y1 + l * this.Direction.Y;
			// Translating the whole line by the end's displacement keeps the original end fixed,
			// so the direction snap turns the line about that end.
			var difx = pts.X - this.X2;
			var dify = pts.Y - this.Y2;
			this.X1 += difx;
			this.Y1 += dify;
			this.X2 += difx;
			this.Y2 += dify;
		}
		this.RaiseChanged(handle, UpdateReason.Geometry, mode);
	}

	private void MoveCenter(object handle, double x, double y, ConstraintSolver solver, DragMode mode)
	{
		this.MidX = x;
		this.MidY = y;
		System.Drawing.PointF[] tdc = { this.StartPoint, this.EndPoint };
		// The midpoint is snapped against the line's own endpoints and segment, and the result
		// moves the whole line by shifting both ends.
		var res = ConstraintSolver.Snap(this.MidPoint, solver, tdc, new[] { this.Segment }, SnapMode.Default);
		this.MidPoint = res;
		this.RaiseChanged(handle, UpdateReason.Geometry, mode);
	}
}
