/*
 * Models an editable rectangular zone: the centre is X,Y, depth runs along Orientation and width
 * runs across it, and the four corners, edges and outline are derived from those values. Ten drag
 * handles are created once and placed by UpdateHandles. Each handle's Moved event goes through
 * OnDragChanged to a routine that resizes, moves or rotates the shape, then pins an opposite
 * corner or edge by moving the centre through the corner setters. The first move of a drag opens
 * one edit with Context.BeginEdit, and the dragStart fields record the starting size, position and
 * angles. EndDrag replays the last move, closes the edit and clears that state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using BRASATRA.Focus.Model;

namespace Shapes
{
	internal partial class RectangleShape : ZoneShapeBase
	{
		/// <summary>
		/// Flag ORed into every RaiseChanged while a drag is still moving. NoDragChange takes its
		/// place on the FinishedDragging pass, so the final notification carries only the real
		/// change kinds.
		/// </summary>
		private const AudienceZoneChangedTypes NoDragChange = 0;
		private const AudienceZoneChangedTypes DragChange = (AudienceZoneChangedTypes)1;

		/// <summary>
		/// Default shape: centre (50, 0), depth 50, width 100, orientation 0.
		/// </summary>
		public RectangleShape() : this(50, 0, 50, 100, new s4fm.Rotation(0))
		{
		}

		/// <summary>
		/// NaN start values and fresh Rotation objects mark that no drag is in progress;
		/// OnDragChanged fills them on the first move and EndDrag restores them. Width is written
		/// straight to widthValue, so the Width setter's minimum is skipped here, while Depth goes
		/// through its setter and is raised to at least 0.5.
		/// </summary>
		public RectangleShape(double x, double y, double depth, double width, s4fm.Rotation orientation) : base()
		{
			dragStartWidth = double.NaN;
			dragStartDepth = double.NaN;
			dragStartHandleAngle = new s4fm.Rotation();
			dragStartOrientation = new s4fm.Rotation();
			dragStartX = double.NaN;
			dragStartY = double.NaN;
			Orientation = orientation;
			X = x;
			Y = y;
			Depth = depth;
			widthValue = width;
		}

		public double Width
		{
			get
			{
				return widthValue;
			}
			set
			{
				// Keeps the sign but raises the magnitude to at least 2: -1 becomes -2 and 0.5
				// becomes 2, while 0 stays 0 because Math.Sign(0) is 0. A negative width is
				// allowed and mirrors the corners across the depth axis.
				widthValue = Math.Sign(value) * Math.Max(2, Math.Abs(value));
			}
		}

		public override double Depth
		{
			get
			{
				return base.Depth;
			}
			set
			{
				// Unlike Width, depth cannot go negative: any value below 0.5, negatives included,
				// becomes 0.5.
				base.Depth = Math.Max(0.5, value);
			}
		}

		public override double CornerAX
		{
			get
			{
				// In the local frame (x along Orientation, y across it, origin at X,Y) corner A is
				// (-Depth/2, -Width/2), B is (-Depth/2, +Width/2), C is (+Depth/2, -Width/2) and D
				// is (+Depth/2, +Width/2). With the default shape, A is (25, -50).
				return X - Depth * Orientation.Cos / 2 + Width * Orientation.Sin / 2;
			}
			set
			{
				// Corner setters never resize. They move the centre by the difference, so the
				// whole rectangle slides until this coordinate equals the value. The drag routines
				// rely on this to pin a saved corner after a size change.
				double delta = value - CornerAX;
				X = X + delta;
			}
		}

		public override double CornerAY
		{
			get
			{
				return Y - Width * Orientation.Cos / 2 - Depth * Orientation.Sin / 2;
			}
			set
			{
				double delta = value - CornerAY;
				Y = Y + delta;
			}
		}

		public override double CornerBX
		{
			get
			{
				return X - Depth * Orientation.Cos / 2 - Width * Orientation.Sin / 2;
			}
			set
			{
				double delta = value - CornerBX;
				X = X + delta;
			}
		}

		public override double CornerBY
		{
			get
			{
				return Y + Width * Orientation.Cos / 2 - Depth * Orientation.Sin / 2;
			}
			set
			{
				double delta = value - CornerBY;
				Y = Y + delta;
			}
		}

		/// <summary>
		/// Midpoint of the back edge AB, local (-Depth/2, 0); the back handle sits here.
		/// </summary>
		public override double MidAbX
		{
			get
			{
				return (CornerAX + CornerBX) / 2;
			}
			set
			{
				double delta = value - MidAbX;
				X = X + delta;
			}
		}

		public override double MidAbY
		{
			get
			{
				return (CornerAY + CornerBY) / 2;
			}
			set
			{
				double delta = value - MidAbY;
				Y = Y + delta;
			}
		}

		public override double CornerCX
		{
			get
			{
				// Built from the front-edge midpoint SideMid, local (+Depth/2, 0), by stepping
				// half the width toward local -y.
				return SideMidX + Width * Orientation.Sin / 2;
			}
			set
			{
				double delta = value - CornerCX;
				X = X + delta;
			}
		}

		public override double CornerCY
		{
			get
			{
				return SideMidY - Width * Orientation.Cos / 2;
			}
			set
			{
				double delta = value - CornerCY;
				Y = Y + delta;
			}
		}

		public override double CornerDX
		{
			get
			{
				return SideMidX - Width * Orientation.Sin / 2;
			}
			set
			{
				double delta = value - CornerDX;
				X = X + delta;
			}
		}

		public override double CornerDY
		{
			get
			{
				return SideMidY + Width * Orientation.Cos / 2;
			}
			set
			{
				double delta = value - CornerDY;
				Y = Y + delta;
			}
		}

		public override double SideMidX
		{
			get
			{
				// Midpoint of the front edge CD, where the front handle sits; the protected setter
				// also only translates.
				return X + Depth * Orientation.Cos / 2;
			}
			protected set
			{
				double delta = value - SideMidX;
				X = X + delta;
			}
		}

		public override double SideMidY
		{
			get
			{
				return Y + Depth * Orientation.Sin / 2;
			}
			protected set
			{
				double delta = value - SideMidY;
				Y = Y + delta;
			}
		}

		/// <summary>
		/// Float forms of the corners, narrowed on read. Setting one moves the shape so that corner
		/// lands on the point.
		/// </summary>
		public PointF CornerA
		{
			get
			{
				return new PointF((float)CornerAX, (float)CornerAY);
			}
			set
			{
				CornerAX = value.X;
				CornerAY = value.Y;
			}
		}

		public PointF CornerB
		{
			get
			{
				return new PointF((float)CornerBX, (float)CornerBY);
			}
			set
			{
				CornerBX = value.X;
				CornerBY = value.Y;
			}
		}

		public PointF CornerC
		{
			get
			{
				return new PointF((float)CornerCX, (float)CornerCY);
			}
			set
			{
				CornerCX = value.X;
				CornerCY = value.Y;
			}
		}

		public PointF CornerD
		{
			get
			{
				return new PointF((float)CornerDX, (float)CornerDY);
			}
			set
			{
				CornerDX = value.X;
				CornerDY = value.Y;
			}
		}

		/// <summary>
		/// AB is the back edge, DC the front, CA the left (-y) side and BD the right (+y) side.
		/// </summary>
		public esbb.Segment EdgeAB
		{
			get
			{
				return new esbb.Segment(CornerA, CornerB);
			}
		}

		public esbb.Segment EdgeCA
		{
			get
			{
				return new esbb.Segment(CornerC, CornerA);
			}
		}

		public esbb.Segment EdgeBD
		{
			get
			{
				return new esbb.Segment(CornerB, CornerD);
			}
		}

		public esbb.Segment EdgeDC
		{
			get
			{
				return new esbb.Segment(CornerD, CornerC);
			}
		}

		/// <summary>
		/// Perimeter order A, B, D, C, matching Edges and BuildOutline, so neighbouring entries are
		/// adjacent corners.
		/// </summary>
		public PointF[] Corners
		{
			get
			{
				return new PointF[] { CornerA, CornerB, CornerD, CornerC };
			}
		}

		protected override esbb.Segment[] Edges
		{
			get
			{
				return new esbb.Segment[] { EdgeAB, EdgeBD, EdgeDC, EdgeCA };
			}
		}

		/// <summary>
		/// The front handle, which changes depth; null until CreateHandles has run.
		/// </summary>
		internal Handle DepthHandle
		{
			get
			{
				return frontHandle;
			}
		}

		public override object Clone()
		{
			// Only centre, size and a separate Orientation from Orientation.Clone() are passed on.
			// Handles and drag state are not copied: the clone builds its own handles on its first
			// CreateHandles call, then is registered with the same Context.
			var clone = new RectangleShape(X, Y, Depth, Width, Orientation.Clone());
			Context.Attach(clone);
			return clone;
		}

		/// <summary>
		/// Handles are built and wired only once, keyed on moveHandle being null. Later calls
		/// reposition the same objects and append them to a fresh base list. Moved goes to
		/// OnDragChanged and Released to EndDrag, and both tell the handles apart by reference.
		/// </summary>
		public override List<Handle> CreateHandles()
		{
			var list = CreateBaseHandles();
			if (moveHandle == null)
			{
				moveHandle = new Handle(0, 0, HandleKind.Move, this, false);
				moveHandle.Moved += OnDragChanged;
				moveHandle.Released += EndDrag;
				// The move handle draws no marker but can still be dragged from the centre.
				moveHandle.ShowMarker = false;

				leftHandle = new Handle(0, 0, HandleKind.Resize, this, false);
				leftHandle.Moved += OnDragChanged;
				leftHandle.Released += EndDrag;
				frontHandle = new Handle(0, 0, HandleKind.Resize, this, false);
				frontHandle.Moved += OnDragChanged;
				frontHandle.Released += EndDrag;
				rightHandle = new Handle(0, 0, HandleKind.Resize, this, false);
				rightHandle.Moved += OnDragChanged;
				rightHandle.Released += EndDrag;
				backHandle = new Handle(0, 0, HandleKind.Resize, this, false);
				backHandle.Moved += OnDragChanged;
				backHandle.Released += EndDrag;
				cornerAHandle = new Handle(0, 0, HandleKind.Resize, this, false);
				cornerAHandle.Moved += OnDragChanged;
				cornerAHandle.Released += EndDrag;
				cornerBHandle = new Handle(0, 0, HandleKind.Resize, this, false);
				cornerBHandle.Moved += OnDragChanged;
				cornerBHandle.Released += EndDrag;
				cornerCHandle = new Handle(0, 0, HandleKind.Resize, this, false);
				cornerCHandle.Moved += OnDragChanged;
				cornerCHandle.Released += EndDrag;
				cornerDHandle = new Handle(0, 0, HandleKind.Resize, this, false);
				cornerDHandle.Moved += OnDragChanged;
				cornerDHandle.Released += EndDrag;

				// The starting angle is Orientation plus Rotation.Reverse; UpdateHandles resets it
				// to Orientation + 180 whenever no rotation drag is active.
				rotateHandle = new RotateHandle(0, 0, 20, new s4fm.Rotation(Orientation.Degrees + s4fm.Rotation.Reverse.Degrees), 1, this, false);
				rotateHandle.Moved += OnDragChanged;
				rotateHandle.Released += EndDrag;
			}
			// Needed on every call: handles are constructed at (0,0) and only get real positions
			// here.
			UpdateHandles();
			list.Add(moveHandle);
			list.Add(leftHandle);
			list.Add(frontHandle);
			list.Add(rightHandle);
			list.Add(backHandle);
			list.Add(cornerAHandle);
			list.Add(cornerBHandle);
			list.Add(cornerCHandle);
			list.Add(cornerDHandle);
			list.Add(rotateHandle);
			return list;
		}

		/// <summary>
		/// Closed outline A to B to D to C, going round the perimeter instead of across a diagonal.
		/// </summary>
		public override GraphicsPath BuildOutline()
		{
			var path = new GraphicsPath();
			path.AddLine(CornerA, CornerB);
			path.AddLine(CornerB, CornerD);
			path.AddLine(CornerD, CornerC);
			path.CloseFigure();
			return path;
		}

		/// <summary>
		/// Cuts the rectangle with the line through (x, y) at the given rotation and returns the
		/// chord between its crossings, converted into that line's own frame by
		/// GeometryHelper.ToLocal. A crossing with a NaN coordinate counts as no hit on that edge.
		/// </summary>
		public override List<GraphicsPath> ClipEdges(double x, double y, s4fm.Rotation rotation)
		{
			var crossings = new PointF[4];
			crossings[0] = GeometryHelper.Intersect(x, y, rotation, CornerAX, CornerAY, CornerBX, CornerBY);
			crossings[1] = GeometryHelper.Intersect(x, y, rotation, CornerAX, CornerAY, CornerCX, CornerCY);
			crossings[2] = GeometryHelper.Intersect(x, y, rotation, CornerBX, CornerBY, CornerDX, CornerDY);
			crossings[3] = GeometryHelper.Intersect(x, y, rotation, CornerCX, CornerCY, CornerDX, CornerDY);
			// first keeps the earliest hit and second the latest. When three or four edges report
			// a hit, for a line through a corner, the chord runs from the first to the last of
			// them. Fewer than two hits give an empty list.
			int first = -1;
			int second = -1;
			for (int i = 0; i < 4; i++)
			{
				if (!float.IsNaN(crossings[i].X) && !float.IsNaN(crossings[i].Y))
				{
					if (first == -1)
					{
						first = i;
					}
					else
					{
						second = i;
					}
				}
			}
			var list = new List<GraphicsPath>();
			if (first != -1 && second != -1)
			{
				var from = GeometryHelper.ToLocal(crossings[first].X, crossings[first].Y, 0, x, y, rotation);
				var to = GeometryHelper.ToLocal(crossings[second].X, crossings[second].Y, 0, x, y, rotation);
				var cutLine = new GraphicsPath();
				cutLine.AddLine(from.X, from.Y, to.X, to.Y);
				list.Add(cutLine);
			}
			return list;
		}

		public override string GetTypeName()
		{
			return "Rectangle";
		}

		/// <summary>
		/// Width and Depth are stored under key + ".Width" and key + ".Depth" after the base
		/// values; LoadSettings reads the same keys.
		/// </summary>
		public override void SaveSettings(esbb.IValueStore store, string key)
		{
			base.SaveSettings(store, key);
			store.SetValue(key + ".Width", Width);
			store.SetValue(key + ".Depth", Depth);
		}

		/// <summary>
		/// Sizes the shape from a rubber-band drag: the centre goes to the midpoint of start and
		/// end, Width to the Y extent and Length to the X extent. Snapping then adjusts Width and
		/// Depth, and one corner is pinned to start.
		/// </summary>
		public override void SetFromCorners(PointF start, PointF end, SnapResolver resolver, bool constrain)
		{
			CenterX = (start.X + end.X) / 2;
			CenterY = (start.Y + end.Y) / 2;
			Width = Math.Abs(start.Y - end.Y);
			Length = Math.Abs(start.X - end.X);
			// The drag direction picks the corner that start becomes. Both coordinates increasing
			// gives A, both decreasing gives D, Y increasing with X decreasing gives C, and every
			// other case gives B, including no movement along an axis. Example: start (0,0), end
			// (10,20) centres at (5,10) with Width 20 and Length 10, then the shape moves so A is
			// at (0,0).
			if ((end.Y > start.Y && end.X > start.X) || (end.Y < start.Y && end.X < start.X))
			{
				Width = Width + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
				{
					new esbb.Segment(new PointF(start.X, end.Y), end)
				}, SnapMode.All);
				Depth = Depth + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
				{
					new esbb.Segment(end, new PointF(end.X, start.Y))
				}, SnapMode.All);
				if (end.Y > start.Y && end.X > start.X)
				{
					CornerA = start;
				}
				else
				{
					CornerD = start;
				}
			}
			else
			{
				Width = Width + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
				{
					new esbb.Segment(end, new PointF(start.X, end.Y))
				}, SnapMode.All);
				Depth = Depth + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
				{
					new esbb.Segment(new PointF(end.X, start.Y), end)
				}, SnapMode.All);
				if (end.Y > start.Y && end.X < start.X)
				{
					CornerC = start;
				}
				else
				{
					CornerB = start;
				}
			}
		}

		/// <summary>
		/// First and Second are A and B moved StartOffset along Orientation, and Third and Fourth
		/// are moved EndOffset. Offsets are therefore measured from the back edge toward the front.
		/// </summary>
		public override double GetFirstX(ShapeProbe probe)
		{
			return CornerAX + probe.StartOffset * Orientation.Cos;
		}
		public override double GetFirstY(ShapeProbe probe)
		{
			return CornerAY + probe.StartOffset * Orientation.Sin;
		}
		public override double GetSecondX(ShapeProbe probe)
		{
			return CornerBX + probe.StartOffset * Orientation.Cos;
		}
		public override double GetSecondY(ShapeProbe probe)
		{
			return CornerBY + probe.StartOffset * Orientation.Sin;
		}
		public override double GetThirdX(ShapeProbe probe)
		{
			return CornerAX + probe.EndOffset * Orientation.Cos;
		}
		public override double GetThirdY(ShapeProbe probe)
		{
			return CornerAY + probe.EndOffset * Orientation.Sin;
		}
		public override double GetFourthX(ShapeProbe probe)
		{
			return CornerBX + probe.EndOffset * Orientation.Cos;
		}
		public override double GetFourthY(ShapeProbe probe)
		{
			return CornerBY + probe.EndOffset * Orientation.Sin;
		}
		/// <summary>
		/// These midpoints use the probe's own corner values, not this shape's corners.
		/// </summary>
		public override double GetMidABX(ShapeProbe probe)
		{
			return (probe.CornerAX + probe.CornerBX) / 2;
		}
		public override double GetMidABY(ShapeProbe probe)
		{
			return (probe.CornerAY + probe.CornerBY) / 2;
		}
		public override double GetMidCDX(ShapeProbe probe)
		{
			return (probe.CornerCX + probe.CornerDX) / 2;
		}
		public override double GetMidCDY(ShapeProbe probe)
		{
			return (probe.CornerCY + probe.CornerDY) / 2;
		}

		/// <summary>
		/// Handles are created first when missing, because the arc is laid out from the rotate
		/// handle's angle less 180 degrees.
		/// </summary>
		public override GraphicsPath BuildArc(double radius)
		{
			if (rotateHandle == null)
			{
				CreateHandles();
			}
			return BuildArcPath(new s4fm.Rotation(rotateHandle.Angle.Degrees - 180), radius);
		}

		/// <summary>
		/// Each of (StartOffset, StartHeight) and (EndOffset, EndHeight) is paired with both side
		/// offsets -Width/2 and +Width/2. In order this gives s0=(start,-w), s1=(start,+w),
		/// s2=(end,-w), s3=(end,+w), with height as the third coordinate. Skip(1).Take(3) yields
		/// s1,s2,s3 and Take(3) yields s0,s1,s2: two three-point segments covering the quad and
		/// sharing the s1-s2 diagonal.
		/// </summary>
		public override ICollection<s4ge.CurveSegment> BuildSegments(ShapeProbe probe)
		{
			var points = new List<s4co.Point2D>
			{
				new s4co.Point2D(probe.StartOffset, probe.StartHeight),
				new s4co.Point2D(probe.EndOffset, probe.EndHeight)
			};
			var offsets = new List<double> { -Width / 2, Width / 2 };
			IEnumerable<s4co.Point3D> samples = points.SelectMany(
				point => offsets,
				(point, offset) => new s4co.Point3D(point[0], offset, point[1]));
			return new List<s4ge.CurveSegment>
			{
				new s4ge.CurveSegment(samples.Skip(1).Take(3)),
				new s4ge.CurveSegment(samples.Take(3))
			};
		}

		/// <summary>
		/// Width is set through the field, skipping the Width setter, while Depth goes through its
		/// setter.
		/// </summary>
		protected override void ResetDefaults()
		{
			base.ResetDefaults();
			widthValue = 60;
			Depth = 100;
		}

		/// <summary>
		/// Current values serve as defaults, so a missing key leaves that size unchanged. Loaded
		/// values pass through the setters and receive their minimums.
		/// </summary>
		protected override void LoadSettings(esbb.IValueStore store, string key)
		{
			Width = store.GetValue(key + ".Width", widthValue);
			Depth = store.GetValue(key + ".Depth", base.Depth);
		}

		/// <summary>
		/// Side handles go on edge midpoints and point outward at -90, 0, +90 and 180 degrees from
		/// Orientation for left, front, right and back. Corner handles point diagonally outward,
		/// the move handle sits on the centre, and the rotate handle circles CenterX, CenterY.
		/// </summary>
		protected override void UpdateHandles()
		{
			base.UpdateHandles();
			leftHandle.X = (CornerAX + CornerCX) / 2;
			leftHandle.Y = (CornerAY + CornerCY) / 2;
			leftHandle.ShowDirection = true;
			leftHandle.Direction.Degrees = Orientation.Degrees - 90;

			frontHandle.X = SideMidX;
			frontHandle.Y = SideMidY;
			frontHandle.ShowDirection = true;
			frontHandle.Direction.Degrees = Orientation.Degrees;

			rightHandle.X = (CornerBX + CornerDX) / 2;
			rightHandle.Y = (CornerBY + CornerDY) / 2;
			rightHandle.ShowDirection = true;
			rightHandle.Direction.Degrees = Orientation.Degrees + 90;

			backHandle.X = MidAbX;
			backHandle.Y = MidAbY;
			backHandle.ShowDirection = true;
			backHandle.Direction.Degrees = Orientation.Degrees + 180;

			cornerAHandle.X = CornerAX;
			cornerAHandle.Y = CornerAY;
			cornerAHandle.ShowDirection = true;
			cornerAHandle.Direction.Degrees = Orientation.Degrees - 135;

			cornerBHandle.X = CornerBX;
			cornerBHandle.Y = CornerBY;
			cornerBHandle.ShowDirection = true;
			cornerBHandle.Direction.Degrees = Orientation.Degrees + 135;

			cornerCHandle.X = CornerCX;
			cornerCHandle.Y = CornerCY;
			cornerCHandle.ShowDirection = true;
			cornerCHandle.Direction.Degrees = Orientation.Degrees - 45;

			cornerDHandle.X = CornerDX;
			cornerDHandle.Y = CornerDY;
			cornerDHandle.ShowDirection = true;
			cornerDHandle.Direction.Degrees = Orientation.Degrees + 45;

			moveHandle.X = X;
			moveHandle.Y = Y;

			rotateHandle.CenterX = CenterX;
			rotateHandle.CenterY = CenterY;
			// During a rotation drag dragStartHandleAngle is set, and the snapped angle from
			// DragRotateHandle must not be overwritten by the resting Orientation + 180.
			if (dragStartHandleAngle.IsEmpty)
			{
				rotateHandle.Angle.Degrees = Orientation.Degrees + 180;
			}
			rotateHandle.Radius = 15;
		}

		/// <summary>
		/// Runs on any handle's release. If a move was seen (dragStartWidth captured), it replays
		/// the last pointer position as Drag, closes the edit, then replays it as FinishedDragging.
		/// That last pass drops the drag flag and lets DragRotateHandle commit a rotation.
		/// editState is cleared only afterwards, so that pass opens no second edit.
		/// </summary>
		protected override void EndDrag(object sender, double x, double y, bool constrain, SnapResolver resolver)
		{
			if (!double.IsNaN(dragStartWidth))
			{
				OnDragChanged(sender, x, y, constrain, resolver, ProjectChangedStage.Drag);
				Context.EndEdit(this, false);
				OnDragChanged(sender, x, y, constrain, resolver, ProjectChangedStage.FinishedDragging);
			}
			// Clearing every start value lets the next drag capture fresh ones; a release with no
			// prior move only clears state and raises nothing.
			dragStartWidth = double.NaN;
			dragStartDepth = double.NaN;
			dragStartX = double.NaN;
			dragStartY = double.NaN;
			dragStartOrientation = new s4fm.Rotation();
			dragStartHandleAngle = new s4fm.Rotation();
			editState = null;
		}

		protected override void OnDragChanged(object sender, double x, double y, bool constrain, SnapResolver resolver, ProjectChangedStage stage)
		{
			var extraChange = stage == ProjectChangedStage.FinishedDragging ? NoDragChange : DragChange;
			if (sender == null)
			{
				return;
			}
			// One edit spans the whole drag: it opens on the first move and closes in EndDrag.
			if (editState == null)
			{
				editState = Context.BeginEdit(this);
			}
			// Start values are captured once per drag, before dispatch, so constrained resizes and
			// moves compare against the shape as it was when the drag began.
			if (double.IsNaN(dragStartX))
			{
				dragStartX = X;
			}
			if (double.IsNaN(dragStartY))
			{
				dragStartY = Y;
			}
			if (double.IsNaN(dragStartWidth))
			{
				dragStartWidth = Width;
			}
			if (double.IsNaN(dragStartDepth))
			{
				dragStartDepth = Depth;
			}
			if (dragStartOrientation.IsEmpty)
			{
				dragStartOrientation = Orientation.Clone();
			}
			// Handles are matched by reference in a fixed order; anything else, such as base-class
			// handles, falls through to the base handler.
			if (sender.Equals(moveHandle))
			{
				DragMoveHandle(x, y, constrain, resolver, stage, extraChange);
				return;
			}
			if (sender.Equals(leftHandle))
			{
				DragLeftHandle(x, y, constrain, resolver, stage, extraChange);
				return;
			}
			if (sender.Equals(rightHandle))
			{
				DragRightHandle(x, y, constrain, resolver, stage, extraChange);
				return;
			}
			if (sender.Equals(frontHandle))
			{
				DragFrontHandle(x, y, constrain, resolver, stage, extraChange);
				return;
			}
			if (sender.Equals(backHandle))
			{
				DragBackHandle(x, y, constrain, resolver, stage, extraChange);
				return;
			}
			if (sender.Equals(cornerAHandle))
			{
				DragCornerA(x, y, constrain, resolver, stage, extraChange);
				return;
			}
			if (sender.Equals(cornerBHandle))
			{
				DragCornerB(x, y, constrain, resolver, stage, extraChange);
				return;
			}
			if (sender.Equals(cornerCHandle))
			{
				DragCornerC(x, y, constrain, resolver, stage, extraChange);
				return;
			}
			if (sender.Equals(cornerDHandle))
			{
				DragCornerD(x, y, constrain, resolver, stage, extraChange);
				return;
			}
			if (sender.Equals(rotateHandle))
			{
				DragRotateHandle(x, y, stage, extraChange);
				return;
			}
			base.OnDragChanged(sender, x, y, constrain, resolver, stage);
			// After the base has handled its orientation handle, the rotate handle is realigned to
			// the new Orientation.
			if (sender != (object)orientationHandle)
			{
				return;
			}
			rotateHandle.Angle.Degrees = Orientation.Degrees + 180;
			RaiseChanged(rotateHandle.GetLocation(), AudienceZoneChangedTypes.All | extraChange, ProjectChangedStage.ClickOnly);
		}

		/// <summary>
		/// Rotation snaps to quarter turns relative to the current Orientation. The angle built
		/// from the pointer's offset to the centre, minus Orientation, is rounded to a multiple of
		/// 90: 100 becomes 90 and 140 becomes 180. While dragging only the handle angle changes;
		/// the shape itself changes only on FinishedDragging.
		/// </summary>
		private void DragRotateHandle(double x, double y, ProjectChangedStage stage, AudienceZoneChangedTypes extraChange)
		{
			if (dragStartHandleAngle.IsEmpty)
			{
				dragStartHandleAngle = rotateHandle.Angle.Clone();
			}
			double dx = x - CenterX;

			var dragAngle = new s4fm.Rotation(y - CenterY, dx);
			dragAngle.Subtract(Orientation);
			var snappedAngle = new s4fm.Rotation(Math.Round(dragAngle.Degrees / 90) * 90);
			var previousAngle = rotateHandle.Angle.Clone();
			rotateHandle.Angle.Degrees = Orientation.Degrees + snappedAngle.Degrees;
			if (stage == ProjectChangedStage.FinishedDragging)
			{
				// With Orientation 0, a snapped 90 or -90 leaves 90 after the modulo, so a quarter
				// turn swaps Width and Depth. A snapped 180 leaves 0 and a snapped 0 leaves 180 %
				// 180 = 0, so no swap. Because the handle rests at Orientation + 180, subtracting
				// 180 gives the new Orientation: 180 leaves it unchanged, 90 turns it by -90.
				if (Math.Abs(Orientation.Degrees - rotateHandle.Angle.Degrees + 180) % 180 > 45)
				{
					double depth = Depth;
					Depth = Width;
					Width = depth;
				}
				Orientation.Degrees = rotateHandle.Angle.Degrees - 180;
				RaiseChanged(rotateHandle.GetLocation(), AudienceZoneChangedTypes.All, stage);
				return;
			}
			// Notifies only when the snapped angle actually changed, so moves within one
			// quarter-turn sector raise nothing.
			if (Math.Abs(previousAngle.Degrees - rotateHandle.Angle.Degrees) > 0.001)
			{
				RaiseChanged(rotateHandle.GetLocation(), AudienceZoneChangedTypes.All | extraChange, ProjectChangedStage.ClickOnly);
			}
		}

		/// <summary>
		/// Drags corner D while the opposite corner A stays put. D is at local (+Depth/2,
		/// +Width/2), so each change is how far the pointer lies past it. With Depth 100, Width 60
		/// and the pointer at local (70, 30), depth grows by 20 and width by 0. Growth is centred
		/// on X,Y, so re-pinning A shifts the centre and puts D under the pointer.
		/// </summary>
		private void DragCornerD(double x, double y, bool constrain, SnapResolver resolver, ProjectChangedStage stage, AudienceZoneChangedTypes extraChange)
		{
			var fixedCorner = CornerA;
			var local = ToLocal(x, y);
			double depthChange = local.X - 0.5 * Depth;
			double widthChange = local.Y - 0.5 * Width;
			Depth = Depth + depthChange;
			Width = Width + widthChange;
			CornerA = fixedCorner;
			// Snapping adjusts the two edges meeting at D, front DC and side BD, and then A is
			// pinned again because the resize is centred.
			Depth = Depth + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
			{
				EdgeDC
			}, SnapMode.All);
			Width = Width + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
			{
				EdgeBD
			}, SnapMode.All);
			CornerA = fixedCorner;
			// Constrain keeps the starting aspect ratio by raising the side with the smaller ratio
			// to the larger one. From Depth 100, Width 50 to Depth 150, Width 60 the ratios are
			// 1.5 and 1.2, so Width becomes 75.
			if (constrain)
			{
				double depthRatio = Depth / dragStartDepth;
				double widthRatio = Width / dragStartWidth;
				if (depthRatio > widthRatio)
				{
					Width = dragStartWidth * depthRatio;
				}
				else
				{
					Depth = dragStartDepth * widthRatio;
				}
			}
			// Final pin after the constrained resize; every corner drag reports its change at the
			// back handle's location.
			CornerA = fixedCorner;
			RaiseChanged(backHandle.GetLocation(), AudienceZoneChangedTypes.Size | extraChange, stage);
		}

		/// <summary>
		/// DragCornerD mirrored across the depth axis: C is at (+Depth/2, -Width/2), so the width
		/// change uses -local.Y, B is pinned, and DC and CA are snapped.
		/// </summary>
		private void DragCornerC(double x, double y, bool constrain, SnapResolver resolver, ProjectChangedStage stage, AudienceZoneChangedTypes extraChange)
		{
			var fixedCorner = CornerB;
			var local = ToLocal(x, y);
			double depthChange = local.X - 0.5 * Depth;
			double widthChange = -local.Y - 0.5 * Width;
			Depth = Depth + depthChange;
			Width = Width + widthChange;
			CornerB = fixedCorner;
			Depth = Depth + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
			{
				EdgeDC
			}, SnapMode.All);
			Width = Width + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
			{
				EdgeCA
			}, SnapMode.All);
			CornerB = fixedCorner;
			if (constrain)
			{
				double depthRatio = Depth / dragStartDepth;
				double widthRatio = Width / dragStartWidth;
				if (depthRatio > widthRatio)
				{
					Width = dragStartWidth * depthRatio;
				}
				else
				{
					Depth = dragStartDepth * widthRatio;
				}
			}
			CornerB = fixedCorner;
			RaiseChanged(backHandle.GetLocation(), AudienceZoneChangedTypes.Size | extraChange, stage);
		}

		/// <summary>
		/// DragCornerD mirrored across the width axis: B is at (-Depth/2, +Width/2), so the depth
		/// change uses -local.X, C is pinned, and AB and BD are snapped.
		/// </summary>
		private void DragCornerB(double x, double y, bool constrain, SnapResolver resolver, ProjectChangedStage stage, AudienceZoneChangedTypes extraChange)
		{
			var fixedCorner = CornerC;
			var local = ToLocal(x, y);
			double depthChange = -local.X - 0.5 * Depth;
			double widthChange = local.Y - 0.5 * Width;
			Depth = Depth + depthChange;
			Width = Width + widthChange;
			CornerC = fixedCorner;
			Depth = Depth + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
			{
				EdgeAB
			}, SnapMode.All);
			Width = Width + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
			{
				EdgeBD
			}, SnapMode.All);
			CornerC = fixedCorner;
			if (constrain)
			{
				double depthRatio = Depth / dragStartDepth;
				double widthRatio = Width / dragStartWidth;
				if (depthRatio > widthRatio)
				{
					Width = dragStartWidth * depthRatio;
				}
				else
				{
					Depth = dragStartDepth * widthRatio;
				}
			}
			CornerC = fixedCorner;
			RaiseChanged(backHandle.GetLocation(), AudienceZoneChangedTypes.Size | extraChange, stage);
		}

		/// <summary>
		/// A is at (-Depth/2, -Width/2), so both changes are negated, D is pinned, and AB and CA
		/// are snapped. Depth stops at 0.5 but Width only keeps its sign, so dragging past the
		/// opposite corner can flip the width but not the depth.
		/// </summary>
		private void DragCornerA(double x, double y, bool constrain, SnapResolver resolver, ProjectChangedStage stage, AudienceZoneChangedTypes extraChange)
		{
			var fixedCorner = CornerD;
			var local = ToLocal(x, y);
			double depthChange = -local.X - 0.5 * Depth;
			double widthChange = -local.Y - 0.5 * Width;
			Depth = Depth + depthChange;
			Width = Width + widthChange;
			CornerD = fixedCorner;
			Depth = Depth + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
			{
				EdgeAB
			}, SnapMode.All);
			Width = Width + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
			{
				EdgeCA
			}, SnapMode.All);
			CornerD = fixedCorner;
			if (constrain)
			{
				double depthRatio = Depth / dragStartDepth;
				double widthRatio = Width / dragStartWidth;
				if (depthRatio > widthRatio)
				{
					Width = dragStartWidth * depthRatio;
				}
				else
				{
					Depth = dragStartDepth * widthRatio;
				}
			}
			CornerD = fixedCorner;
			RaiseChanged(backHandle.GetLocation(), AudienceZoneChangedTypes.Size | extraChange, stage);
		}

		/// <summary>
		/// Moves the back edge while the front edge stays: corner C is pinned after the depth
		/// change, and corner D after snapping the back edge AB. Width is set last; its change is
		/// centred and leaves the front-edge midpoint in place.
		/// </summary>
		private void DragBackHandle(double x, double y, bool constrain, SnapResolver resolver, ProjectChangedStage stage, AudienceZoneChangedTypes extraChange)
		{
			double fixedX = CornerCX;
			double fixedY = CornerCY;
			var local = ToLocal(x, y);
			double depthChange = -local.X - 0.5 * Depth;
			Depth = Depth + depthChange;
			CornerCX = fixedX;
			CornerCY = fixedY;
			var fixedCorner = CornerD;
			Depth = Depth + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
			{
				EdgeAB
			}, SnapMode.All);
			CornerD = fixedCorner;
			if (constrain)
			{
				// Width follows depth in proportion when constrained. Otherwise it returns to its
				// start value, so turning constrain off mid-drag undoes an earlier proportional
				// change.
				Width = dragStartWidth * Depth / dragStartDepth;
			}
			else
			{
				Width = dragStartWidth;
			}
			RaiseChanged(backHandle.GetLocation(), AudienceZoneChangedTypes.Size | extraChange, stage);
		}

		/// <summary>
		/// DragBackHandle mirrored for the front edge: growth is how far local.X lies beyond
		/// +Depth/2. Pinning A and then B holds the back edge, and the front edge DC is snapped.
		/// </summary>
		private void DragFrontHandle(double x, double y, bool constrain, SnapResolver resolver, ProjectChangedStage stage, AudienceZoneChangedTypes extraChange)
		{
			double fixedX = CornerAX;
			double fixedY = CornerAY;
			var local = ToLocal(x, y);
			double depthChange = local.X - 0.5 * Depth;
			Depth = Depth + depthChange;
			CornerAX = fixedX;
			CornerAY = fixedY;
			var fixedCorner = CornerB;
			Depth = Depth + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
			{
				EdgeDC
			}, SnapMode.All);
			CornerB = fixedCorner;
			if (constrain)
			{
				Width = dragStartWidth * Depth / dragStartDepth;
			}
			else
			{
				Width = dragStartWidth;
			}
			RaiseChanged(frontHandle.GetLocation(), AudienceZoneChangedTypes.Size | extraChange, stage);
		}

		/// <summary>
		/// Moves the right side (local +y) while the left side stays. The centre shifts half the
		/// width change along local +y, (-Sin, Cos) in world terms, so the centred resize leaves
		/// the left edge in place. With Width 60 and the pointer at local y 40, width grows by 10
		/// and the centre moves 5, keeping the left edge at -30.
		/// </summary>
		private void DragRightHandle(double x, double y, bool constrain, SnapResolver resolver, ProjectChangedStage stage, AudienceZoneChangedTypes extraChange)
		{
			var fixedCorner = CornerA;
			var local = ToLocal(x, y);
			double widthChange = local.Y - 0.5 * widthValue;
			double shiftX = -widthChange * Orientation.Sin;
			double shiftY = widthChange * Orientation.Cos;
			X = X + 0.5 * shiftX;
			Y = Y + 0.5 * shiftY;
			Width = Width + widthChange;
			// snapCorner re-pins A after snapping resizes about the centre. The final pin to
			// fixedCorner also cancels shifts from the Width minimum or from the depth change.
			var snapCorner = CornerA;
			Width = Width + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
			{
				EdgeBD
			}, SnapMode.All);
			CornerA = snapCorner;
			if (constrain)
			{
				Depth = dragStartDepth * Width / dragStartWidth;
			}
			else
			{
				Depth = dragStartDepth;
			}
			CornerA = fixedCorner;
			RaiseChanged(rightHandle.GetLocation(), AudienceZoneChangedTypes.Size | extraChange, stage);
		}

		/// <summary>
		/// DragRightHandle mirrored: the left edge is at local -Width/2, so growth is how far the
		/// pointer lies beyond it toward -y. The centre moves half of that along (Sin, -Cos), and B
		/// on the right side is pinned.
		/// </summary>
		private void DragLeftHandle(double x, double y, bool constrain, SnapResolver resolver, ProjectChangedStage stage, AudienceZoneChangedTypes extraChange)
		{
			var fixedCorner = CornerB;
			var local = ToLocal(x, y);
			double widthChange = -(local.Y + 0.5 * widthValue);
			double shiftX = widthChange * Orientation.Sin;
			double shiftY = -widthChange * Orientation.Cos;
			X = X + 0.5 * shiftX;
			Y = Y + 0.5 * shiftY;
			Width = Width + widthChange;
			var snapCorner = CornerB;
			Width = Width + SnapResolver.SnapOffset(resolver, new esbb.Segment[]
			{
				EdgeCA
			}, SnapMode.All);
			CornerB = snapCorner;
			if (constrain)
			{
				Depth = dragStartDepth * Width / dragStartWidth;
			}
			else
			{
				Depth = dragStartDepth;
			}
			CornerB = fixedCorner;
			RaiseChanged(leftHandle.GetLocation(), AudienceZoneChangedTypes.Size | extraChange, stage);
		}

		/// <summary>
		/// The centre jumps to the pointer, then Position is snapped against the corners and edges.
		/// </summary>
		private void DragMoveHandle(double x, double y, bool constrain, SnapResolver resolver, ProjectChangedStage stage, AudienceZoneChangedTypes extraChange)
		{
			X = x;
			Y = y;
			Position = SnapResolver.SnapPosition(Position, resolver, new PointF[]
			{
				CornerA, CornerB, CornerC, CornerD
			}, new esbb.Segment[]
			{
				EdgeAB, EdgeBD, EdgeCA, EdgeDC
			}, SnapMode.All);
			// Constrain limits the offset from the drag start to eight directions. The angle is
			// divided by π/4 and rounded: an odd result is a diagonal and sets both offsets to the
			// larger magnitude, an even one zeroes the smaller offset. Offset (10, 4) rounds to 0,
			// so Y returns to the start; offset (10, 8) rounds to 1, so both become 10.
			if (constrain)
			{
				if (Math.Round(Math.Atan2(Y - dragStartY, X - dragStartX) / 0.7853981633974483) % 2 != 0)
				{
					Y = dragStartY + Math.Sign(Y - dragStartY) * Math.Max(Math.Abs(Y - dragStartY), Math.Abs(X - dragStartX));
					X = dragStartX + Math.Sign(X - dragStartX) * Math.Max(Math.Abs(Y - dragStartY), Math.Abs(X - dragStartX));
				}
				else if (Math.Abs(X - dragStartX) > Math.Abs(Y - dragStartY))
				{
					Y = dragStartY;
				}
				else
				{
					X = dragStartX;
				}
			}
			RaiseChanged(moveHandle.GetLocation(), AudienceZoneChangedTypes.Position | extraChange, stage);
		}

		/// <summary>
		/// Rotates the pointer's offset from the centre into the shape frame: x along Orientation
		/// (depth), y across it (width). With Orientation 90, a point one unit above the centre in
		/// world y maps to local (1, 0).
		/// </summary>
		private PointF ToLocal(double x, double y)
		{
			double dx = x - X;
			double dy = y - Y;
			float localX = (float)(dx * Orientation.Cos + dy * Orientation.Sin);
			float localY = (float)(-dx * Orientation.Sin + dy * Orientation.Cos);
			return new PointF(localX, localY);
		}
	}
}
