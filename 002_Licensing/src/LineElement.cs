/*
 * Models a straight line segment in a 2D editor by its start and end coordinates, with a label and
 * a layout image, and lets the user move it with four drag handles. The coordinate setters refuse
 * a value that would put both ends on one point, and each change flags the cached direction angle
 * as stale so the Direction getter recomputes it from the ends. GetHandles creates the handles
 * once and wires their drag events to OnDragUpdate, which moves the centre or one end, or rotates
 * the line, while ApplyResize finishes a drag. ReadState and WriteState keep the ends, label and
 * image under matching keys.
 */
using Licensing;
using Geometry;
using System;

namespace Licensing
{
	internal class LineElement : ShapeBase
	{
		/// <summary>
		/// Angle of the rotation handle when a rotation drag began; it is empty while no such drag
		/// is running, which lets UpdateHandles keep the handle opposite the line.
		/// </summary>
		private readonly Angle2 dragStartAngle;

		private string label;

		private DraggableHandle endHandle;

		private DraggableHandle startHandle;

		private RadialHandle rotationHandle;

		/// <summary>
		/// Lazily cached angle of the line: null until the first read, then flagged empty whenever
		/// an end moves so that Direction recomputes it.
		/// </summary>
		private Angle2 direction;

		private double startX;

		private double startY;

		private double endX;

		private double endY;

		private ImageOverlay layoutImage;

		public ImageOverlay LayoutImage
		{
			get
			{
				return layoutImage;
			}
			set
			{
				layoutImage = value;
			}
		}

		public override string Label
		{
			get
			{
				return label;
			}
			set
			{
				label = value;
			}
		}

		public double StartX
		{
			get
			{
				return startX;
			}
			set
			{
				// A value that would make the start equal the end is dropped silently, so the
				// segment keeps a nonzero length; each end setter has the same guard.
				if (value == endX && startY == endY)
				{
				}
				else
				{
					startX = value;
					if (direction != null)
					{
						direction.IsEmpty = true;
					}
				}
			}
		}

		public double EndX
		{
			get
			{
				return endX;
			}
			set
			{
				if (value == startX && startY == endY)
				{
				}
				else
				{
					endX = value;
					if (direction != null)
					{
						direction.IsEmpty = true;
					}
				}
			}
		}

		public double StartY
		{
			get
			{
				return startY;
			}
			set
			{
				if (value == endY && startX == endX)
				{
				}
				else
				{
					startY = value;
					if (direction != null)
					{
						direction.IsEmpty = true;
					}
				}
			}
		}

		public double EndY
		{
			get
			{
				return endY;
			}
			set
			{
				if (value == startY && startX == endX)
				{
				}
				else
				{
					endY = value;
					if (direction != null)
					{
						direction.IsEmpty = true;
					}
				}
			}
		}

		private double DeltaX
		{
			get
			{
				// DeltaX and DeltaY keep the start fixed and move only the end, through the
				// guarded EndX and EndY setters.
				return EndX - StartX;
			}
			set
			{
				EndX = StartX + value;
			}
		}

		private double DeltaY
		{
			get
			{
				return EndY - StartY;
			}
			set
			{
				EndY = StartY + value;
			}
		}

		public double MidX
		{
			get
			{
				return (StartX + EndX) / 2.0;
			}
			set
			{
				// Shifts both ends by the same amount through the fields, which cannot make them
				// coincide; e.g. start 0 and end 10 with MidX set to 20 give a shift of 15 and
				// ends at 15 and 25.
				double shift = value - MidX;
				startX += shift;
				endX += shift;
				if (direction != null)
				{
					direction.IsEmpty = true;
				}
			}
		}

		public double MidY
		{
			get
			{
				return (StartY + EndY) / 2.0;
			}
			set
			{
				double shift = value - MidY;
				startY += shift;
				endY += shift;
				if (direction != null)
				{
					direction.IsEmpty = true;
				}
			}
		}

		public double Length
		{
			get
			{
				return Math.Sqrt(DeltaX * DeltaX + DeltaY * DeltaY);
			}
			set
			{
				// Scales the end away from the fixed start; e.g. start (0,0) and end (3,4) give
				// length 5, and setting 10 gives scale 2 and end (6,8). Zero or negative values
				// are ignored.
				if (value > 0.0)
				{
					double scale = value / Length;
					DeltaX *= scale;
					DeltaY *= scale;
				}
			}
		}

		public Angle2 Direction
		{
			get
			{
				// The first read goes through the setter, which rewrites the end from the current
				// length and this angle and then caches a new Angle2; later reads recompute the
				// cached radians only when the cache was flagged empty.
				if (direction == null)
				{
					Direction = new Angle2(DeltaY, DeltaX);
				}
				else if (direction.IsEmpty)
				{
					direction.Radians = global::Geometry.GeometryMath.PositiveAngle(DeltaX, DeltaY);
				}
				return direction;
			}
			set
			{
				// Keeps the start and the length and turns the end to the given angle; the passed
				// object is not stored, and a cache is created only when none exists.
				double length = Length;
				DeltaX = length * value.Cosine;
				DeltaY = length * value.Sine;
				if (direction == null)
				{
					direction = new Angle2(DeltaY, DeltaX);
				}
			}
		}

		public System.Drawing.PointF Start
		{
			get
			{
				return new System.Drawing.PointF((float)startX, (float)startY);
			}
			set
			{
				// Both coordinates change together, so only a new start equal to the current end
				// is refused.
				if (value.X == endX && value.Y == endY)
				{
				}
				else
				{
					startX = value.X;
					startY = value.Y;
					if (direction != null)
					{
						direction.IsEmpty = true;
					}
				}
			}
		}

		public System.Drawing.PointF End
		{
			get
			{
				return new System.Drawing.PointF((float)endX, (float)endY);
			}
			set
			{
				if (value.X == startX && value.Y == startY)
				{
				}
				else
				{
					endX = value.X;
					endY = value.Y;
					if (direction != null)
					{
						direction.IsEmpty = true;
					}
				}
			}
		}

		public override double OriginX
		{
			get
			{
				return MidX;
			}
			set
			{
				MidX = value;
			}
		}

		public override double OriginY
		{
			get
			{
				return MidY;
			}
			set
			{
				MidY = value;
			}
		}

		public override double Width
		{
			get
			{
				return StartX;
			}
			set
			{
				StartX = value;
			}
		}

		public override double Height
		{
			get
			{
				return StartY;
			}
			set
			{
				StartY = value;
			}
		}

		public override Angle2 Angle => Direction;

		public System.Drawing.PointF Center
		{
			get
			{
				return new System.Drawing.PointF((float)MidX, (float)MidY);
			}
			set
			{
				MidX = value.X;
				MidY = value.Y;
			}
		}

		public Persistence2.Segment LineSegment => new Persistence2.Segment(Start, End);

		public event ItemChangedHandler Changed;

		/// <summary>
		/// The fields are set directly, so the coincident-end guard does not apply to constructed
		/// lines.
		/// </summary>
		public LineElement(double x1, double y1, double x2, double y2, string name)
		{
			dragStartAngle = new Angle2();
			startX = x1;
			endX = x2;
			startY = y1;
			endY = y2;
			Label = name;
			LayoutImage = new ImageOverlay();
		}

		public LineElement(double x1, double y1, double x2, double y2)
			: this(x1, y1, x2, y2, BRASATRA.Focus.Strings.DefaultNameSectionPlane)
		{
		}

		/// <summary>
		/// The default line runs from (-5,0) to (5,0), the same values ReadState uses for missing
		/// keys.
		/// </summary>
		public LineElement(string name)
			: this(-5.0, 0.0, 5.0, 0.0, name)
		{
		}

		public LineElement()
			: this(BRASATRA.Focus.Strings.DefaultNameSectionPlane)
		{
		}

		/// <summary>
		/// Loading constructor: the ends are read by ReadState.
		/// </summary>
		public LineElement(Persistence2.IValueStore store, string key)
		{
			dragStartAngle = new Angle2();
			LayoutImage = new ImageOverlay();
			ReadState(store, key);
		}

		public override System.Drawing.Drawing2D.GraphicsPath BuildPath()
		{
			var path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddLine((float)StartX, (float)StartY, (float)EndX, (float)EndY);
			return path;
		}

		public virtual System.Collections.Generic.IEnumerable<System.Drawing.Drawing2D.GraphicsPath> CreateCrossLines(double size)
		{
			// Unit vector perpendicular to the line, a quarter turn back from Direction; for a
			// line at 0 radians it is (0,-1), so both ticks are vertical.
			double crossX = Math.Cos(Direction.Radians - Math.PI / 2.0);
			double crossY = Math.Sin(Direction.Radians - Math.PI / 2.0);
			var paths = new System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath>();
			var graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			var graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
			// Each tick is centred on one end and reaches size to either side, so it is 2*size
			// long.
			graphicsPath.AddLine((float)(StartX - size * crossX), (float)(StartY - size * crossY), (float)(StartX + size * crossX), (float)(StartY + size * crossY));
			graphicsPath2.AddLine((float)(EndX - size * crossX), (float)(EndY - size * crossY), (float)(EndX + size * crossX), (float)(EndY + size * crossY));
			paths.Add(graphicsPath);
			paths.Add(graphicsPath2);
			return paths;
		}

		public override string ToString()
		{
			return Label;
		}

		public static int CompareByLabel(LineElement first, LineElement second)
		{
			int order = string.Compare(first.Label, second.Label);
			if (order == 0)
			{
				// Ties on the label are broken by the Identifier text, so lines with equal labels
				// still sort in a fixed order.
				order = string.Compare(first.Identifier.ToString(), second.Identifier.ToString());
			}
			return order;
		}

		public System.Drawing.Drawing2D.GraphicsPath CreateAngleArc(double size)
		{
			// rotationHandle exists only after GetHandles has run; before that an empty path is
			// returned.
			if (rotationHandle == null)
			{
				return new System.Drawing.Drawing2D.GraphicsPath();
			}
			return Geometry.BuildChevronPath(new System.Drawing.PointF((float)MidX, (float)MidY), new Angle2(rotationHandle.Direction.Degrees - 180.0), size);
		}

		public override System.Collections.Generic.List<DraggableHandle> GetHandles()
		{
			var handles = new System.Collections.Generic.List<DraggableHandle>();
			// The handles are built on the first call and reused afterwards; each one sends moves
			// to OnDragUpdate and drag ends to ApplyResize, and snapping is off for the centre
			// handle.
			if (Anchor == null)
			{
				Anchor = new DraggableHandle(0.0, 0.0, RunState.Running, this, false);
				Anchor.Moved += OnDragUpdate;
				Anchor.DragEnded += ApplyResize;
				Anchor.snapEnabled = false;
				startHandle = new DraggableHandle(0.0, 0.0, RunState.Running, this, false);
				startHandle.Moved += OnDragUpdate;
				startHandle.DragEnded += ApplyResize;
				endHandle = new DraggableHandle(0.0, 0.0, RunState.Running, this, false);
				endHandle.Moved += OnDragUpdate;
				endHandle.DragEnded += ApplyResize;
				rotationHandle = new RadialHandle(0.0, 0.0, 20.0, Direction.Copy(), 1.0, this, false);
				rotationHandle.Moved += OnDragUpdate;
				rotationHandle.DragEnded += ApplyResize;
			}
			// Positions are refreshed on every call; the list order is centre, start, end,
			// rotation.
			UpdateHandles();
			handles.Add(Anchor);
			handles.Add(startHandle);
			handles.Add(endHandle);
			handles.Add(rotationHandle);
			return handles;
		}

		public bool IsNear(System.Drawing.PointF point, double scale, double tolerance)
		{
			// The distance is divided by scale before the test; e.g. a distance of 6 at scale 2
			// gives 3, which counts as near for a tolerance of 4.
			return global::Geometry.GeometryMath.PointSegmentDistance(point, Start, End) / scale < tolerance;
		}

		public override void ApplyDrag(System.Drawing.PointF from, System.Drawing.PointF to, PointConstraint constraint, bool snap)
		{
			// The start goes straight to from; only the end is snapped, with itself as the only
			// candidate point.
			startX = from.X;
			startY = from.Y;
			if (direction != null)
			{
				direction.IsEmpty = true;
			}
			System.Drawing.PointF result = PointConstraint.ApplySnap(to, constraint, new System.Drawing.PointF[1] { to }, new Persistence2.Segment[0], Alignment2.Top);
			EndX = result.X;
			EndY = result.Y;
			// If snapping left the end where it was, the constraint's angle goes to Direction.Add
			// and the end is rebuilt at the same length; a null constraint always lands here, and
			// MeasureVector then returns a zero angle.
			if (result == to)
			{
				double length = Length;
				Direction.Add(PointConstraint.MeasureVector(constraint, new Persistence2.Segment[1] { new Persistence2.Segment(from, result) }, Alignment2.Top));
				endX = startX + length * Direction.Cosine;
				endY = startY + length * Direction.Sine;
			}
		}

		public virtual void OnChanged(object sender, DisplayMode mode, BRASATRA.Focus.Model.ProjectChangedStage stage)
		{
			// Raises this element's Changed event first, then the base notification with the mode
			// passed as its int value.
			Changed?.Invoke(this, new ProjectChangedEventArgs(sender, mode, stage));
			RaiseChanged(sender, (int)mode, stage);
		}

		public override object SaveState()
		{
			// Copies only the ends and the label; the handles are not carried over, and the copy
			// gets a new empty layout image.
			return new LineElement(startX, startY, endX, endY, Label);
		}

		public override void ReadState(Persistence2.IValueStore store, string key)
		{
			base.ReadState(store, key);
			Label = store.GetValue(key + ".Label", BRASATRA.Focus.Strings.DefaultNameSectionPlane);
			// The fields are written directly, so the coincident-end guard of the setters does not
			// compare with half-loaded values.
			startX = store.GetValue(key + ".X1", -5.0);
			startY = store.GetValue(key + ".Y1", 0.0);
			endX = store.GetValue(key + ".X2", 5.0);
			endY = store.GetValue(key + ".Y2", 0.0);
			// Loaded ends make any cached angle stale.
			if (direction != null)
			{
				direction.IsEmpty = true;
			}
			LayoutImage.Load(store, key + ".LayoutBitmapSide");
		}

		public override void WriteState(Persistence2.IValueStore store, string key)
		{
			base.WriteState(store, key);
			LayoutImage.Save(store, key + ".LayoutBitmapSide");
			store.SetValue(key + ".Label", Label);
			store.SetValue(key + ".X1", startX);
			store.SetValue(key + ".Y1", startY);
			store.SetValue(key + ".X2", endX);
			store.SetValue(key + ".Y2", endY);
		}

		public override System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> BuildPaths(double x, double y, Angle2 angle)
		{
			return new System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath>();
		}

		public override void FlipVertical()
		{
			// Each of the four transforms saves the midpoint and length, rebuilds the end from the
			// start at a new angle, then sets OriginX and OriginY back, which shifts both ends so
			// the line turns about its middle; the MidX setter also flags the cached direction
			// stale so the new angle is read back.
			double originX = OriginX;
			double originY = OriginY;
			double length = Length;
			// Straight angle minus the current angle, so a line at 30 degrees ends up at 150
			// degrees.
			double radians = Angle2.StraightAngle.Radians - Angle.Radians;
			endX = startX + length * Math.Cos(radians);
			endY = startY + length * Math.Sin(radians);
			OriginX = originX;
			OriginY = originY;
			OnChanged(null, DisplayMode.All, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
		}

		public override void Invert()
		{
			double originX = OriginX;
			double originY = OriginY;
			double length = Length;
			// Negates the angle: 30 degrees becomes -30 degrees.
			double radians = 0.0 - Angle.Radians;
			endX = startX + length * Math.Cos(radians);
			endY = startY + length * Math.Sin(radians);
			OriginX = originX;
			OriginY = originY;
			OnChanged(null, DisplayMode.All, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
		}

		public override void RotateForward()
		{
			double originX = OriginX;
			double originY = OriginY;
			double length = Length;
			// Adds a right angle: 30 degrees becomes 120 degrees.
			double radians = Angle.Radians + Angle2.RightAngle.Radians;
			endX = startX + length * Math.Cos(radians);
			endY = startY + length * Math.Sin(radians);
			OriginX = originX;
			OriginY = originY;
			OnChanged(null, DisplayMode.All, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
		}

		public override void RotateBack()
		{
			double originX = OriginX;
			double originY = OriginY;
			double length = Length;
			// Takes off a right angle: 30 degrees becomes -60 degrees.
			double radians = Angle.Radians - Angle2.RightAngle.Radians;
			endX = startX + length * Math.Cos(radians);
			endY = startY + length * Math.Sin(radians);
			OriginX = originX;
			OriginY = originY;
			OnChanged(null, DisplayMode.All, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
		}

		protected virtual void UpdateHandles()
		{
			Anchor.X = MidX;
			Anchor.Y = MidY;
			startHandle.X = StartX;
			startHandle.Y = StartY;
			endHandle.X = EndX;
			endHandle.Y = EndY;
			rotationHandle.AnchorX = MidX;
			rotationHandle.AnchorY = MidY;
			// Replaces the distance of 20 given when the handle was created.
			rotationHandle.Distance = 15.0;
			// During a rotation drag the handle keeps its own direction instead of snapping back
			// opposite the line.
			if (dragStartAngle.IsEmpty)
			{
				rotationHandle.Direction.Degrees = Direction.Degrees + 180.0;
			}
		}

		protected override void ApplyResize(object sender, double x, double y, bool snap, PointConstraint constraint)
		{
			// Runs the last update with the FinishedDragging stage, then clears the start angle so
			// the next rotation drag records a new one.
			OnDragUpdate(sender, x, y, snap, constraint, BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging);
			dragStartAngle.IsEmpty = true;
		}

		protected virtual void OnDragUpdate(object sender, double x, double y, bool snap, PointConstraint constraint, BRASATRA.Focus.Model.ProjectChangedStage stage)
		{
			// Dispatch depends on which handle raised the event; any other sender is ignored.
			if (sender == Anchor)
			{
				MoveCenter(sender, x, y, constraint, stage);
			}
			else if (sender == startHandle)
			{
				MoveStart(sender, x, y, constraint, stage);
			}
			else if (sender == endHandle)
			{
				MoveEnd(sender, x, y, constraint, stage);
			}
			else if (sender.Equals(rotationHandle))
			{
				RotateByHandle(sender, x, y, stage);
			}
		}

		private void RotateByHandle(object sender, double x, double y, BRASATRA.Focus.Model.ProjectChangedStage stage)
		{
			// Records the handle angle once per drag, for the change test on release.
			if (dragStartAngle.IsEmpty)
			{
				dragStartAngle.Degrees = rotationHandle.Direction.Degrees;
			}
			// The pointer angle about the middle, taken relative to the direction opposite the
			// line, is rounded to a multiple of 180 degrees, so the handle either stays opposite
			// the line or swings to the line's own direction, which reverses it; e.g. with
			// direction 0, a pointer at 170 degrees leaves the handle at 180.
			double dx = x - MidX;
			var offset = new Angle2(y - MidY, dx);
			offset.Subtract(Direction);
			offset.Subtract(Angle2.StraightAngle);
			var snapped = new Angle2(Math.Round(offset.Degrees / 180.0) * 180.0);
			Angle2 previous = rotationHandle.Direction.Copy();
			rotationHandle.Direction.Degrees = Direction.Degrees + Angle2.StraightAngle.Degrees + snapped.Degrees;
			if (stage == BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging)
			{
				// On release the line takes the opposite of the handle direction at its old
				// length, and MidX and MidY move it back so it turns about its middle; a change is
				// raised only if the handle moved more than 0.001 degrees since the drag began.
				double midX = MidX;
				double midY = MidY;
				double length = Length;
				Direction.Degrees = rotationHandle.Direction.Degrees + 180.0;
				endX = startX + length * Direction.Cosine;
				endY = startY + length * Direction.Sine;
				MidX = midX;
				MidY = midY;
				if (Math.Abs(dragStartAngle.Degrees - rotationHandle.Direction.Degrees) > 0.001)
				{
					OnChanged(sender, DisplayMode.All, stage);
				}
			}
			else if (Math.Abs(previous.Degrees - rotationHandle.Direction.Degrees) > 0.001)
			{
				OnChanged(sender, DisplayMode.All, BRASATRA.Focus.Model.ProjectChangedStage.ClickOnly);
			}
		}

		private void MoveEnd(object sender, double x, double y, PointConstraint constraint, BRASATRA.Focus.Model.ProjectChangedStage stage)
		{
			var pointF = new System.Drawing.PointF((float)x, (float)y);
			System.Drawing.PointF result = PointConstraint.ApplySnap(pointF, constraint, new System.Drawing.PointF[1] { pointF }, new Persistence2.Segment[0], Alignment2.Top);
			// The End setter drops a point equal to the start.
			End = result;
			// An end that was not snapped lets the constraint adjust the direction, and the end is
			// then rebuilt at the length the drag produced.
			if (result == pointF)
			{
				double length = Length;
				Direction.Add(PointConstraint.MeasureVector(constraint, new Persistence2.Segment[1] { LineSegment }, Alignment2.Top));
				endX = startX + length * Direction.Cosine;
				endY = startY + length * Direction.Sine;
			}
			OnChanged(sender, DisplayMode.All, stage);
		}

		private void MoveStart(object sender, double x, double y, PointConstraint constraint, BRASATRA.Focus.Model.ProjectChangedStage stage)
		{
			var pointF = new System.Drawing.PointF((float)x, (float)y);
			// The old end is kept so the whole line can be shifted back onto it after any
			// direction change, leaving the end fixed while the start moves.
			System.Drawing.PointF previousEnd = End;
			System.Drawing.PointF result = PointConstraint.ApplySnap(pointF, constraint, new System.Drawing.PointF[1] { pointF }, new Persistence2.Segment[0], Alignment2.Top);
			Start = result;
			if (result == pointF)
			{
				double length = Length;
				Direction.Add(PointConstraint.MeasureVector(constraint, new Persistence2.Segment[1] { LineSegment }, Alignment2.Top));
				endX = startX + length * Direction.Cosine;
				endY = startY + length * Direction.Sine;
				// E.g. if the rebuilt end lands at (12,3) and the old end was (10,3), both ends
				// shift by (-2,0).
				double shiftX = previousEnd.X - EndX;
				double shiftY = previousEnd.Y - EndY;
				StartX += shiftX;
				StartY += shiftY;
				EndX += shiftX;
				EndY += shiftY;
			}
			OnChanged(sender, DisplayMode.All, stage);
		}

		private void MoveCenter(object sender, double x, double y, PointConstraint constraint, BRASATRA.Focus.Model.ProjectChangedStage stage)
		{
			// Moves the middle to the pointer, then snaps the centre against both ends and the
			// segment; the Center setter shifts the whole line.
			MidX = x;
			MidY = y;
			Center = PointConstraint.ApplySnap(Center, constraint, new System.Drawing.PointF[2]
			{
				Start,
				End
			}, new Persistence2.Segment[1] { LineSegment }, Alignment2.Top);
			OnChanged(sender, DisplayMode.All, stage);
		}
	}
}
