/*
 * Models a rotatable rectangle from a center (X, Y), a Depth measured along the Rotation direction
 * and a Width measured across it, and derives its corners, edge midpoints, outline path and anchor
 * points from those values. GetHandles lazily creates ten drag handles and wires each one to
 * ApplyDrag and EndDrag, and UpdateHandles places them on the corners, the edge midpoints and the
 * center. On the first event of a drag, ApplyDrag records the starting size and position and opens
 * a change through Owner.BeginChange. It then dispatches by handle to a Drag* method that resizes,
 * moves or re-orients the shape and reports the result through RaiseChanged. EndDrag replays the
 * last pointer position, closes the change with Owner.EndChange, replays it again as finished, and
 * clears the recorded start values so the next drag starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;

namespace Shapes
{
	/// <summary>
	/// Represents a rectangle
	/// </summary>
	internal partial class RectangleShape : ShapeBase
	{
		/// <summary>
		/// Backing field for Width; the constructor and ResetDefaults write it directly, skipping
		/// the clamp in the Width setter.
		/// </summary>
		private double width;
		/// <summary>
		/// These handle fields stay null until the first GetHandles call creates them, and
		/// UpdateHandles repositions them on every GetHandles call.
		/// </summary>
		private DragHandle frontHandle;
		private DragHandle corner3Handle;
		private DragHandle corner4Handle;
		private DragHandle edgeOneHandle;
		private DragHandle corner1Handle;
		private DragHandle corner2Handle;
		private DragHandle sideOneHandle;
		private DragHandle sideTwoHandle;
		/// <summary>
		/// DragRotation snaps this handle's arrow to quarter turns and commits it to Rotation only
		/// when the drag finishes.
		/// </summary>
		private RotationHandle rotationHandle;
		/// <summary>
		/// Drag start snapshot: NaN, or a default undefined Angle, means no value has been captured
		/// yet. ApplyDrag fills each one on the first event of a drag and EndDrag clears them, so
		/// constrained resizes compare against the size at drag start rather than the previous
		/// event.
		/// </summary>
		private double startWidth = double.NaN;
		private double startDepth = double.NaN;
		/// <summary>
		/// Also acts as a flag: while it is defined, a rotation drag is running and UpdateHandles
		/// leaves the arrow where DragRotation put it.
		/// </summary>
		private Angle startArrowDirection = new Angle();
		private Angle startRotation = new Angle();
		private double startX = double.NaN;
		private double startY = double.NaN;

		/// <summary>
		/// Class constructor
		/// </summary>
		public RectangleShape()	:
			this(50, 0, 50, 100, new Angle(0))
		{}
		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="centerX">The horizontal center of the rectangle</param>
		/// <param name="centerY">The vertical center of the rectangle</param>
		/// <param name="depth">The depth of te rectangle</param>
		/// <param name="rectangleWidth">The width of the rectangle</param>
		/// <param name="rotation">The rotation of the rectangle</param>
		public RectangleShape(double centerX, double centerY, double depth, double rectangleWidth, Angle rotation)
		{
			// Width is written straight to the field, so a width below 2 survives construction,
			// while Depth passes through its setter and is raised to at least 0.5.
			Rotation = rotation;
			X = centerX;
			Y = centerY;
			Depth = depth;
			width = rectangleWidth;
		}
		
		/// <summary>
		/// Gets or sets the width of the rectangle
		/// </summary>
		public double Width
		{
			get
			{
				return width;
			}
			set
			{
				// Keeps the sign but forces a magnitude of at least 2: -1 becomes -2 and 5 stays
				// 5; 0 stays 0 because Math.Sign(0) is 0.
				width = Math.Sign(value)*Math.Max(2, Math.Abs(value));
			}
		}
		/// <summary>
		/// Gets or sets the depth of the rectangle
		/// </summary>
		public override double Depth
		{
			get
			{
				return base.Depth;
			}
			set
			{
				// Unlike Width, no sign is kept: any value below 0.5, including a negative one,
				// becomes 0.5.
				base.Depth = Math.Max(0.5, value);
			}
		}
		/// <summary>
		/// Gets or sets the horizontal location of the first corner of the rectangle
		/// </summary>
		public override double Corner1X
		{
			get
			{
				// Depth runs along u = (cos, sin) of Rotation and width along v = (-sin, cos).
				// Corner1 is center - Depth/2·u - Width/2·v, the back corner on the -v side; for
				// the default shape (center 50,0, depth 50, width 100, rotation 0) it is (25,
				// -50).
				return X - Depth * Rotation.Cos / 2 + Width * Rotation.Sin / 2;
			}
			set
			{
				// Corner setters never change the size; they translate the whole shape so the
				// named corner lands on the value. The drag methods rely on this to pin the corner
				// opposite the one being dragged.
				double move = value - Corner1X;
				X = X + move;
			}
		}
		/// <summary>
		/// Gets or sets the vertical location of the first corner of the rectangle
		/// </summary>
		public override double Corner1Y
		{
			get
			{
				return Y - Width * Rotation.Cos / 2 - Depth * Rotation.Sin / 2;
			}
			set
			{
				double move = value - Corner1Y;
				Y = Y + move;
			}
		}
		/// <summary>
		/// Gets or sets the horizontal location of the second corner of the rectangle
		/// </summary>
		public override double Corner2X
		{
			get
			{
				// Corner2 is the back corner on the +v side; it is (25, 50) for the default shape.
				return X - Depth * Rotation.Cos / 2 - Width * Rotation.Sin / 2;
			}
			set
			{
				double move = value - Corner2X;
				X = X + move;
			}
		}
		/// <summary>
		/// Gets or sets the vertical location of the second corner of the rectangle
		/// </summary>
		public override double Corner2Y
		{
			get
			{
				return Y + Width * Rotation.Cos / 2 - Depth * Rotation.Sin / 2;
			}
			set
			{
				double move = value - Corner2Y;
				Y = Y + move;
			}
		}
		/// <summary>
		/// Gets or sets the horizontal location of the center of the edge between the first and the second corner
		/// </summary>
		public override double EdgeOneMidX
		{
			get
			{
				// The back edge lies Depth/2 behind the center along u.
				return (Corner1X + Corner2X) / 2;
			}
			set
			{
				double move = value - EdgeOneMidX;
				X = X + move;
			}
		}
		/// <summary>
		/// Gets or sets the vertical location of the center of the edge between the first and the second corner
		/// </summary>
		public override double EdgeOneMidY
		{
			get
			{
				return (Corner1Y + Corner2Y) / 2;
			}
			set
			{
				double move = value - EdgeOneMidY;
				Y = Y + move;
			}
		}
		/// <summary>
		/// Gets or sets the horizontal location of the third corner of the rectangle
		/// </summary>
		public override double Corner3X
		{
			get
			{
				// Corners 3 and 4 sit on the front edge, Corner3 on the -v side and Corner4 on the
				// +v side; for the default shape they are (75, -50) and (75, 50).
				return FrontMidX + Width * Rotation.Sin / 2;
			}
			set
			{
				double move = value - Corner3X;
				X = X + move;
			}
		}
		/// <summary>
		/// Gets or sets the vertical location of the third corner of the rectangle
		/// </summary>
		public override double Corner3Y
		{
			get
			{
				return FrontMidY - Width * Rotation.Cos / 2;
			}
			set
			{
				double move = value - Corner3Y;
				Y = Y + move;
			}
		}
		/// <summary>
		/// Gets or sets the horizontal location of the fourth corner of the rectangle
		/// </summary>
		public override double Corner4X
		{
			get
			{
				return FrontMidX - Width * Rotation.Sin / 2;
			}
			set
			{
				double move = value - Corner4X;
				X = X + move;
			}
		}
		/// <summary>
		/// Gets or sets the vertical location of the fourth corner of the rectangle
		/// </summary>
		public override double Corner4Y
		{
			get
			{
				return FrontMidY + Width * Rotation.Cos / 2;
			}
			set
			{
				double move = value - Corner4Y;
				Y = Y + move;
			}
		}
		public override double FrontMidX
		{
			get
			{
				// The front edge midpoint lies Depth/2 ahead of the center along u.
				return X + Depth * Rotation.Cos / 2;
			}
			protected set
			{
				double move = value - FrontMidX;
				X = X + move;
			}
		}
		public override double FrontMidY
		{
			get
			{
				return Y + Depth * Rotation.Sin / 2;
			}
			protected set
			{
				double move = value - FrontMidY;
				Y = Y + move;
			}
		}

		/// <summary>
		/// Gets or sets the point of the first corner of the rectangle
		/// </summary>
		public PointF Corner1
		{
			get
			{
				// Coordinates are narrowed to float, so reading a corner and assigning it back can
				// move the shape by a float rounding step.
				return new PointF((float)Corner1X, (float)Corner1Y);
			}
			set
			{
				// Each coordinate setter moves only that axis of the center, so the two
				// assignments don't interfere.
				Corner1X = value.X;
				Corner1Y = value.Y;
			}
		}
		/// <summary>
		/// Gets or sets the point of the second corner of the rectangle
		/// </summary>
		public PointF Corner2
		{
			get
			{
				return new PointF((float)Corner2X, (float)Corner2Y);
			}
			set
			{
				Corner2X = value.X;
				Corner2Y = value.Y;
			}
		}
		/// <summary>
		/// Gets or sets the point of the third corner of the rectangle
		/// </summary>
		public PointF Corner3
		{
			get
			{
				return new PointF((float)Corner3X, (float)Corner3Y);
			}
			set
			{
				Corner3X = value.X;
				Corner3Y = value.Y;
			}
		}
		/// <summary>
		/// Gets or sets the point of the fourth corner of the rectangle
		/// </summary>
		public PointF Corner4
		{
			get
			{
				return new PointF((float)Corner4X, (float)Corner4Y);
			}
			set
			{
				Corner4X = value.X;
				Corner4Y = value.Y;
			}
		}


		/// <summary>
		/// Gets the edge from the first to the second corner of the rectangle
		/// </summary>
		public LineSegment EdgeOne
		{
			get { return new LineSegment(Corner1, Corner2); }
		}
		/// <summary>
		/// Gets the edge from the third to the first corner of the rectangle
		/// </summary>
		public LineSegment SideEdgeOne
		{
			get { return new LineSegment(Corner3, Corner1); }
		}
		/// <summary>
		/// Gets the edge from the second to the fourth corner of the rectangle
		/// </summary>
		public LineSegment SideEdgeTwo
		{
			get { return new LineSegment(Corner2, Corner4); }
		}
		/// <summary>
		/// Gets the edge from the fourth to the third corner of the rectangle
		/// </summary>
		public LineSegment FrontEdge
		{
			get { return new LineSegment(Corner4, Corner3); }
		}
		/// <summary>
		/// Gets the corners of the rectangle in outline order
		/// </summary>
		public PointF[] Corners
		{
			// Listed in boundary order 1, 2, 4, 3, because 3 and 4 are both front corners.
			get { return new PointF[] { Corner1, Corner2, Corner4, Corner3 }; }
		}
		protected override LineSegment[] Edges
		{
			// Same loop as Corners: back edge, +v side, front edge, -v side.
			get { return new LineSegment[] { EdgeOne, SideEdgeTwo, FrontEdge, SideEdgeOne }; }
		}
		internal DragHandle FrontHandle
		{
			get { return frontHandle; }
		}


		/// <summary>
		/// Creates a copy of the rectangle
		/// </summary>
		/// <returns>The copy of the rectangle</returns>
		public override object Clone()
		{
			// The copy receives Rotation.Clone() rather than the same Angle instance, and it is
			// registered with this shape's Owner.
			RectangleShape result = new RectangleShape(X, Y, Depth, Width, Rotation.Clone());
			Owner.RegisterCopy(result);
			return result;
		}
		public override List<DragHandle> GetHandles()
		{
			List<DragHandle> circles = GetBaseHandles();
			// All handles are created in one batch when centerHandle is null, so that one field
			// gates every other handle field.
			if (centerHandle == null)
			{
				centerHandle = new DragHandle(0, 0, HandleKind.Move, this, false);
				centerHandle.DragMoved += ApplyDrag;
				centerHandle.DragFinished += EndDrag;
				// The move handle is hidden, but it is still returned and still dispatched in
				// ApplyDrag.
				centerHandle.IsVisible = false;
				sideOneHandle = new DragHandle(0, 0, HandleKind.Resize, this, false);
				sideOneHandle.DragMoved += ApplyDrag;
				sideOneHandle.DragFinished += EndDrag;
				frontHandle = new DragHandle(0, 0, HandleKind.Resize, this, false);
				frontHandle.DragMoved += ApplyDrag;
				frontHandle.DragFinished += EndDrag;
				sideTwoHandle = new DragHandle(0, 0, HandleKind.Resize, this, false);
				sideTwoHandle.DragMoved += ApplyDrag;
				sideTwoHandle.DragFinished += EndDrag;
				edgeOneHandle = new DragHandle(0, 0, HandleKind.Resize, this, false);
				edgeOneHandle.DragMoved += ApplyDrag;
				edgeOneHandle.DragFinished += EndDrag;
				corner1Handle = new DragHandle(0, 0, HandleKind.Resize, this, false);
				corner1Handle.DragMoved += ApplyDrag;
				corner1Handle.DragFinished += EndDrag;
				corner2Handle = new DragHandle(0, 0, HandleKind.Resize, this, false);
				corner2Handle.DragMoved += ApplyDrag;
				corner2Handle.DragFinished += EndDrag;
				corner3Handle = new DragHandle(0, 0, HandleKind.Resize, this, false);
				corner3Handle.DragMoved += ApplyDrag;
				corner3Handle.DragFinished += EndDrag;
				corner4Handle = new DragHandle(0, 0, HandleKind.Resize, this, false);
				corner4Handle.DragMoved += ApplyDrag;
				corner4Handle.DragFinished += EndDrag;
				// The arrow starts opposite the facing, at Rotation + 180 degrees, the same
				// relation that UpdateHandles and DragRotation maintain.
				rotationHandle = new RotationHandle(0, 0, 20, new Angle(Rotation.Degrees + Angle.HalfTurn.Degrees), 1, this, false);
				rotationHandle.DragMoved += ApplyDrag;
				rotationHandle.DragFinished += EndDrag;
			}
			// Positions are refreshed on every call so the returned handles match the current
			// geometry; the base handles come first in the list.
			UpdateHandles();
			circles.Add(centerHandle);
			circles.Add(sideOneHandle);
			circles.Add(frontHandle);
			circles.Add(sideTwoHandle);
			circles.Add(edgeOneHandle);
			circles.Add(corner1Handle);
			circles.Add(corner2Handle);
			circles.Add(corner3Handle);
			circles.Add(corner4Handle);
			circles.Add(rotationHandle);
			return circles;
		}
		public override GraphicsPath CreateOutlinePath()
		{
			GraphicsPath result = new GraphicsPath();
			// Three lines plus CloseFigure trace the path 1→2→4→3→1.
			result.AddLine(Corner1, Corner2);
			result.AddLine(Corner2, Corner4);
			result.AddLine(Corner4, Corner3);
			result.CloseFigure();
			return result;
		}
		public override List<GraphicsPath> ClipToRegion(double x, double y, Angle direction)
		{
			// Intersects a line through (x, y) in the given direction with each edge: back (1-2),
			// -v side (1-3), +v side (2-4) and front (3-4).
			PointF[] epts = new PointF[4];
			epts[0] = Intersections.Intersect(x, y, direction, Corner1X, Corner1Y, Corner2X, Corner2Y);
			epts[1] = Intersections.Intersect(x, y, direction, Corner1X, Corner1Y, Corner3X, Corner3Y);
			epts[2] = Intersections.Intersect(x, y, direction, Corner2X, Corner2Y, Corner4X, Corner4Y);
			epts[3] = Intersections.Intersect(x, y, direction, Corner3X, Corner3Y, Corner4X, Corner4Y);
			int i1 = -1;
			int i2 = -1;
			for (int i = 0; i < 4; i++)
			{
				// A NaN coordinate marks an edge with no intersection. i1 keeps the first hit and
				// i2 is overwritten by each later hit, so hits on edges 0, 2 and 3 give a segment
				// from edge 0 to edge 3.
				if (!float.IsNaN(epts[i].X) && !float.IsNaN(epts[i].Y))
				{
					if (i1 == -1)
					{
						i1 = i;
					}
					else
					{
						i2 = i;
					}
				}
			}
			List<GraphicsPath> lhgt = new List<GraphicsPath>();
			// Fewer than two hits yields an empty list; otherwise both points pass through
			// Intersections.Transform with the same line parameters and form a single-line path.
			if (i1 != -1 && i2 != -1)
			{
				PointF ept1 = Intersections.Transform(epts[i1].X, epts[i1].Y, 0, x, y, direction);
				PointF ept2 = Intersections.Transform(epts[i2].X, epts[i2].Y, 0, x, y, direction);
				GraphicsPath path = new GraphicsPath();
				path.AddLine(ept1.X, ept1.Y, ept2.X, ept2.Y);
				lhgt.Add(path);
			}
			return lhgt;
		}
		public override string GetShapeKind()
		{
			return "Rectangle";
		}
		public override void WriteProperties(PropertyBag bag, string prefix)
		{
			base.WriteProperties(bag, prefix);
			// Keys are the prefix plus a suffix: prefix "r" gives "r.Width" and "r.Depth", the
			// keys ReadProperties reads back.
			bag.SetValue(prefix + ".Width", Width);
			bag.SetValue(prefix + ".Depth", Depth);
		}
		public override void SetFromCorners(PointF start, PointF end, DragContext context, bool constrain)
		{
			// Builds the rectangle from a drag box, with the horizontal extent as depth and the
			// vertical extent as width. Start (10,20) to end (70,100) gives center (40,60), Width
			// 80 and depth 60.
			CenterX = (start.X + end.X) / 2;
			CenterY = (start.Y + end.Y) / 2;
			Width = Math.Abs(start.Y - end.Y);
			// depthValue is written directly rather than through the Depth setter; the Depth +=
			// lines below then go through the setter.
			depthValue = Math.Abs(start.X - end.X);
			// Equal signs on both deltas mean the drag went down-right or up-left. Each branch
			// snaps the two box edges that meet at end and adds the snap corrections to Width and
			// Depth.
			if ((end.Y > start.Y && end.X > start.X) || (end.Y < start.Y && end.X < start.X))
			{
				Width += DragContext.Snap(context, new LineSegment[] { new LineSegment(new PointF(start.X, end.Y), end) }, SnapMode.Default);
				Depth += DragContext.Snap(context, new LineSegment[] { new LineSegment(end, new PointF(end.X, start.Y)) }, SnapMode.Default);
				// Pins the start point to the matching corner for Rotation 0, where depth runs
				// along x and width along y: a down-right drag from (10,20) puts Corner1 at
				// (10,20), and an up-left drag pins Corner4.
				if (end.Y > start.Y && end.X > start.X)
				{
					Corner1 = start;
				}
				else
				{
					Corner4 = start;
				}
			}
			else
			{
				Width += DragContext.Snap(context, new LineSegment[] { new LineSegment(end, new PointF(start.X, end.Y)) }, SnapMode.Default);
				Depth += DragContext.Snap(context, new LineSegment[] { new LineSegment(new PointF(end.X, start.Y), end) }, SnapMode.Default);
				// A down-left drag starts at the top-right corner, Corner3; every other case,
				// including a zero horizontal or vertical extent, pins Corner2.
				if (end.Y > start.Y && end.X < start.X)
				{
					Corner3 = start;
				}
				else
				{
					Corner2 = start;
				}
			}
		}
		public override double GetAnchorXOnFirstSide(AnchorPoint anchor)
		{
			// Anchor positions step along the depth direction from a back corner. The first and
			// third sides start at Corner1 and the second and fourth at Corner2; StartX is used
			// for the first two and EndX for the last two. With Rotation 0 and StartX 10 the
			// result is Corner1X + 10.
			return Corner1X + anchor.StartX * Rotation.Cos;
		}
		public override double GetAnchorYOnFirstSide(AnchorPoint anchor)
		{
			return Corner1Y + anchor.StartX * Rotation.Sin;
		}
		public override double GetAnchorXOnSecondSide(AnchorPoint anchor)
		{
			return Corner2X + anchor.StartX * Rotation.Cos;
		}
		public override double GetAnchorYOnSecondSide(AnchorPoint anchor)
		{
			return Corner2Y + anchor.StartX * Rotation.Sin;
		}
		public override double GetAnchorXOnThirdSide(AnchorPoint anchor)
		{
			return Corner1X + anchor.EndX * Rotation.Cos;
		}
		public override double GetAnchorYOnThirdSide(AnchorPoint anchor)
		{
			return Corner1Y + anchor.EndX * Rotation.Sin;
		}
		public override double GetAnchorXOnFourthSide(AnchorPoint anchor)
		{
			return Corner2X + anchor.EndX * Rotation.Cos;
		}
		public override double GetAnchorYOnFourthSide(AnchorPoint anchor)
		{
			return Corner2Y + anchor.EndX * Rotation.Sin;
		}
		public override double GetSideMidX(AnchorPoint anchor)
		{
			// These midpoints come from the anchor's own corner values, not from this rectangle's
			// corners.
			return (anchor.Corner1X + anchor.Corner2X) / 2;
		}
		public override double GetSideMidY(AnchorPoint anchor)
		{
			return (anchor.Corner1Y + anchor.Corner2Y) / 2;
		}
		public override double GetOppositeSideMidX(AnchorPoint anchor)
		{
			return (anchor.Corner3X + anchor.Corner4X) / 2;
		}
		public override double GetOppositeSideMidY(AnchorPoint anchor)
		{
			return (anchor.Corner3Y + anchor.Corner4Y) / 2;
		}
		public override GraphicsPath GetRotationArc(double radius)
		{
			// GetHandles is called here for its side effect of creating rotationHandle. The arc
			// uses the arrow turned back by 180 degrees, which equals Rotation while no rotation
			// drag is running.
			if (rotationHandle == null)
			{
				GetHandles();
			}
			return CreateRotationArc(new Angle(rotationHandle.ArrowDirection.Degrees - 180), radius);
		}
		public override ICollection<Path> GetRouteSegments(AnchorPoint anchor)
		{
			// Crosses the anchor's start and end points with offsets -Width/2 and +Width/2, giving
			// (start,-), (start,+), (end,-), (end,+) in that order. Each Point3D takes the point's
			// first coordinate, then the offset, then the point's second coordinate.
			List<Point2D> points = new List<Point2D>();
			points.Add(new Point2D(anchor.StartX, anchor.StartY));
			points.Add(new Point2D(anchor.EndX, anchor.EndY));
			List<double> xOffsets = new List<double>();
			xOffsets.Add(-Width / 2);
			xOffsets.Add(Width / 2);
			var AllCorners = from center in points
							 from xOffset in xOffsets
							 select new Point3D(center[0], xOffset, center[1]);
			// The first path takes items 1 to 3, (start,+), (end,-), (end,+); the second takes
			// items 0 to 2, (start,-), (start,+), (end,-).
			return new List<Path>(){new Path(AllCorners.Skip(1).Take(3)), 
									new Path(AllCorners.Take(3))
						};
		}
		protected override void ResetDefaults()
		{
			base.ResetDefaults();
			// The defaults here are width 60 and depth 100, unlike the constructor's 100 and 50.
			// Width goes to the field and Depth through its setter.
			width = 60;
			Depth = 100;
		}
		protected override void ReadProperties(PropertyBag bag, string prefix)
		{
			// The current values serve as fallbacks when a key is absent, and reading through the
			// properties reapplies the Width and Depth clamps.
			Width = bag.GetValue(prefix + ".Width", width);
			Depth = bag.GetValue(prefix + ".Depth", base.Depth);
		}
		protected override void UpdateHandles()
		{
			base.UpdateHandles();
			// Each edge handle sits on its edge midpoint and points outward: -v side at Rotation -
			// 90, front at Rotation, +v side at Rotation + 90 and back at Rotation + 180. The
			// corner handles get the diagonals ±45 and ±135.
			sideOneHandle.X = (Corner1X + Corner3X) / 2;
			sideOneHandle.Y = (Corner1Y + Corner3Y) / 2;
			sideOneHandle.HasDirection = true;
			sideOneHandle.Direction.Degrees = Rotation.Degrees - 90;
			frontHandle.X = FrontMidX;
			frontHandle.Y = FrontMidY;
			frontHandle.HasDirection = true;
			frontHandle.Direction.Degrees = Rotation.Degrees;
			sideTwoHandle.X = (Corner2X + Corner4X) / 2;
			sideTwoHandle.Y = (Corner2Y + Corner4Y) / 2;
			sideTwoHandle.HasDirection = true;
			sideTwoHandle.Direction.Degrees = Rotation.Degrees + 90;
			edgeOneHandle.X = EdgeOneMidX;
			edgeOneHandle.Y = EdgeOneMidY;
			edgeOneHandle.HasDirection = true;
			edgeOneHandle.Direction.Degrees = Rotation.Degrees + 180;
			corner1Handle.X = Corner1X;
			corner1Handle.Y = Corner1Y;
			corner1Handle.HasDirection = true;
			corner1Handle.Direction.Degrees = Rotation.Degrees - 135;
			corner2Handle.X = Corner2X;
			corner2Handle.Y = Corner2Y;
			corner2Handle.HasDirection = true;
			corner2Handle.Direction.Degrees = Rotation.Degrees + 135;
			corner3Handle.X = Corner3X;
			corner3Handle.Y = Corner3Y;
			corner3Handle.HasDirection = true;
			corner3Handle.Direction.Degrees = Rotation.Degrees - 45;
			corner4Handle.X = Corner4X;
			corner4Handle.Y = Corner4Y;
			corner4Handle.HasDirection = true;
			corner4Handle.Direction.Degrees = Rotation.Degrees + 45;
			centerHandle.X = X;
			centerHandle.Y = Y;
			rotationHandle.CenterX = CenterX;
			rotationHandle.CenterY = CenterY;
			// startArrowDirection is defined while a rotation drag runs, so the snapped arrow set
			// by DragRotation is not overwritten here.
			if (startArrowDirection.IsUndefined)
			{
				rotationHandle.ArrowDirection.Degrees = Rotation.Degrees + 180;
			}
			rotationHandle.ArrowLength = 15;
		}
		protected override void EndDrag(object sender, double x, double y, bool constrain, DragContext context)
		{
			// Only ApplyDrag with a handle as sender sets startWidth, so a finish with no prior
			// move just resets state.
			if (!double.IsNaN(startWidth))
			{
				// The last position is applied as a normal drag step, the change is closed, and
				// the position is applied again as FinishedDragging. Only that last call commits a
				// rotation in DragRotation and marks notifications FinishedChanging. dragState is
				// still set during it, so no new change is opened.
				ApplyDrag(sender, x, y, constrain, context, BRASATRA.Focus.Model.ProjectChangedStage.Drag);
				Owner.EndChange(this, false);
				ApplyDrag(sender, x, y, constrain, context, BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging);
			}

			// Returning every sentinel to unset makes the next drag capture fresh start values and
			// open a new change.
			startWidth = double.NaN;
			startDepth = double.NaN;
			startX = double.NaN;
			startY = double.NaN;
			startRotation = new Angle();
			startArrowDirection = new Angle();
			dragState = null;
		}
		protected override void ApplyDrag(object sender, double x, double y, bool constrain, DragContext context, BRASATRA.Focus.Model.ProjectChangedStage stage)
		{
			// Notifications carry FinishedChanging only on the finishing call and
			// ChangedButNotYetReady on every other call.
			BRASATRA.Focus.Model.AudienceZoneChangedTypes additionalMode = (stage == BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging)
				? BRASATRA.Focus.Model.AudienceZoneChangedTypes.FinishedChanging
                : BRASATRA.Focus.Model.AudienceZoneChangedTypes.ChangedButNotYetReady;
			if (sender == null)
			{
			}
			else
			{
				// Opens one change per drag; later events reuse dragState until EndDrag clears it.
				if (dragState == null)
				{
					dragState = Owner.BeginChange(this);
				}
				// The fields are NaN or undefined only at the first event of a drag, so the start
				// values are captured once per drag.
				if (double.IsNaN(startX))
				{
					startX = X;
				}
				if (double.IsNaN(startY))
				{
					startY = Y;
				}
				if (double.IsNaN(startWidth))
				{
					startWidth = Width;
				}
				if (double.IsNaN(startDepth))
				{
					startDepth = Depth;
				}
				if (startRotation.IsUndefined)
				{
					startRotation = Rotation.Clone();
				}
				// Dispatch goes by handle identity; any handle not owned here is passed to the
				// base implementation.
				if (sender.Equals(centerHandle))
				{
					DragCenter(x, y, constrain, context, stage, additionalMode);
				}
				else if (sender.Equals(sideOneHandle))
				{
					DragSideOne(x, y, constrain, context, stage, additionalMode);
				}
				else if (sender.Equals(sideTwoHandle))
				{
					DragSideTwo(x, y, constrain, context, stage, additionalMode);
				}
				else if (sender.Equals(frontHandle))
				{
					DragFront(x, y, constrain, context, stage, additionalMode);
				}
				else if (sender.Equals(edgeOneHandle))
				{
					DragEdgeOne(x, y, constrain, context, stage, additionalMode);
				}
				else if (sender.Equals(corner1Handle))
				{
					DragCorner1(x, y, constrain, context, stage, additionalMode);
				}
				else if (sender.Equals(corner2Handle))
				{
					DragCorner2(x, y, constrain, context, stage, additionalMode);
				}
				else if (sender.Equals(corner3Handle))
				{
					DragCorner3(x, y, constrain, context, stage, additionalMode);
				}
				else if (sender.Equals(corner4Handle))
				{
					DragCorner4(x, y, constrain, context, stage, additionalMode);
				}
				else if (sender.Equals(rotationHandle))
				{
					DragRotation(x, y, stage, additionalMode);
				}
				else
				{
					base.ApplyDrag(sender, x, y, constrain, context, stage);
					// After the base handles the drag, only its rotateHandle needs more: the arrow
					// is resynced to Rotation + 180 and a ClickOnly change with all change types
					// is raised.
					if (sender != rotateHandle)
					{
						return;
					}
					rotationHandle.ArrowDirection.Degrees = Rotation.Degrees + 180;
					RaiseChanged(rotationHandle.GetLocation(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.All | additionalMode, BRASATRA.Focus.Model.ProjectChangedStage.ClickOnly);
				}
			}
		}

		// Rotating directional arrow
		private void DragRotation(double x, double y, BRASATRA.Focus.Model.ProjectChangedStage stage, BRASATRA.Focus.Model.AudienceZoneChangedTypes additionalMode)
		{
			// Capturing the arrow on the first event also tells UpdateHandles to stop resetting
			// it.
			if (startArrowDirection.IsUndefined)
			{
				startArrowDirection = rotationHandle.ArrowDirection.Clone();
			}
			// The pointer angle around the center is taken relative to Rotation and rounded to a
			// multiple of 90 degrees, so a relative angle of 100 gives 90. Math.Round rounds
			// halves to even, so exactly 45 gives 0 and exactly 135 gives 180.
			double dx = x - CenterX;
			double dy = y - CenterY;
			Angle oldOr = rotationHandle.ArrowDirection.Clone();
			Angle a = new Angle(dy, dx);
			a.Subtract(Rotation);
			Angle newOr = new Angle(Math.Round(a.Degrees / 90.0) * 90);
			rotationHandle.ArrowDirection.Degrees = Rotation.Degrees + newOr.Degrees;
			if (stage == BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging)
			{
				// On finish, a quarter-turn change swaps Depth and Width so the footprint keeps
				// its extents. With Rotation 0 the test value is |180 - arrow| % 180: arrow 90 or
				// 270 gives 90 and swaps, while arrow 0 or 180 gives 0 and does not.
				if (Math.Abs(Rotation.Degrees - rotationHandle.ArrowDirection.Degrees + 180) % 180 > 45)
				{
					double temp = Depth;
					Depth = Width;
					Width = temp;
				}
				// The arrow points opposite the facing, so the new Rotation is arrow - 180; an
				// arrow of 180 with Rotation 0 leaves Rotation unchanged.
				Rotation.Degrees = rotationHandle.ArrowDirection.Degrees - 180;
				RaiseChanged(rotationHandle.GetLocation(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.All, stage);
			}
			else
			{
				// Intermediate events raise a change only when the snapped arrow moved by more
				// than 0.001 degrees.
				if (Math.Abs(oldOr.Degrees - rotationHandle.ArrowDirection.Degrees) > 0.001)
				{
					RaiseChanged(rotationHandle.GetLocation(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.All | additionalMode, BRASATRA.Focus.Model.ProjectChangedStage.ClickOnly);
				}
			}
		}
		// Resize by the fourth corner
		private void DragCorner4(double x, double y, bool constrain, DragContext context, BRASATRA.Focus.Model.ProjectChangedStage stage, BRASATRA.Focus.Model.AudienceZoneChangedTypes additionalMode)
		{
			// Corner1, diagonally opposite, is reassigned after each size change so it stays fixed
			// while Corner4 follows the pointer.
			PointF oldPositionE = Corner1;
			// In local coordinates Corner4 sits at (+Depth/2, +Width/2), so the pointer's excess
			// over that point gives the size changes: dy is the depth change and dx the width
			// change. With Depth 50, Width 100 and the pointer at local (35, 60), both grow by 10.
			PointF epts = ToLocal(x, y);
			double dy = epts.X - 0.5 * Depth;
			double dx = epts.Y - 0.5 * Width;
			Depth = Depth + dy;
			Width = Width + dx;
			Corner1 = oldPositionE;
			// Snapping adjusts the two edges that move with Corner4, the front edge for depth and
			// the +v side for width; Corner1 is then pinned again.
			Depth = Depth + DragContext.Snap(context, new LineSegment[] { FrontEdge }, SnapMode.Default);
			Width = Width + DragContext.Snap(context, new LineSegment[] { SideEdgeTwo }, SnapMode.Default);
			Corner1 = oldPositionE;
			// Keeps the start proportions by raising the smaller scale factor to the larger one. A
			// 50×100 start resized to 60×110 gives factors 1.2 and 1.1, so Width becomes 120.
			if (constrain)
			{
				double f1 = Depth / startDepth;
				double f2 = Width / startWidth;
				if (f1 > f2)
				{
					Width = startWidth * f1;
				}
				else
				{
					Depth = startDepth * f2;
				}
			}
			Corner1 = oldPositionE;
			RaiseChanged(edgeOneHandle.GetLocation(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | additionalMode, stage);
		}
		// Resize by the third corner
		private void DragCorner3(double x, double y, bool constrain, DragContext context, BRASATRA.Focus.Model.ProjectChangedStage stage, BRASATRA.Focus.Model.AudienceZoneChangedTypes additionalMode)
		{
			// Corner3 sits at local (+Depth/2, -Width/2), so the width change uses -epts.Y.
			// Corner2 is pinned, and the front edge and -v side are snapped.
			PointF oldPositionD = Corner2;
			PointF epts = ToLocal(x, y);
			double dy = epts.X - 0.5 * Depth;
			double dx = -epts.Y - 0.5 * Width;
			Depth = Depth + dy;
			Width = Width + dx;
			Corner2 = oldPositionD;
			Depth = Depth + DragContext.Snap(context, new LineSegment[] { FrontEdge }, SnapMode.Default);
			Width = Width + DragContext.Snap(context, new LineSegment[] { SideEdgeOne }, SnapMode.Default);
			Corner2 = oldPositionD;
			if (constrain)
			{
				double f1 = Depth / startDepth;
				double f2 = Width / startWidth;
				if (f1 > f2)
				{
					Width = startWidth * f1;
				}
				else
				{
					Depth = startDepth * f2;
				}
			}
			Corner2 = oldPositionD;
			RaiseChanged(edgeOneHandle.GetLocation(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | additionalMode, stage);
		}
		// Resize by the second corner
		private void DragCorner2(double x, double y, bool constrain, DragContext context, BRASATRA.Focus.Model.ProjectChangedStage stage, BRASATRA.Focus.Model.AudienceZoneChangedTypes additionalMode)
		{
			// Corner2 sits at local (-Depth/2, +Width/2), so the depth change uses -epts.X.
			// Corner3 is pinned, and the back edge and +v side are snapped.
			PointF oldPositionE = Corner3;
			PointF epts = ToLocal(x, y);
			double dy = -epts.X - 0.5 * Depth;
			double dx = epts.Y - 0.5 * Width;
			Depth = Depth + dy;
			Width = Width + dx;
			Corner3 = oldPositionE;
			Depth = Depth + DragContext.Snap(context, new LineSegment[] { EdgeOne }, SnapMode.Default);
			Width = Width + DragContext.Snap(context, new LineSegment[] { SideEdgeTwo }, SnapMode.Default);
			Corner3 = oldPositionE;
			if (constrain)
			{
				double f1 = Depth / startDepth;
				double f2 = Width / startWidth;
				if (f1 > f2)
				{
					Width = startWidth * f1;
				}
				else
				{
					Depth = startDepth * f2;
				}
			}
			Corner3 = oldPositionE;
			RaiseChanged(edgeOneHandle.GetLocation(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | additionalMode, stage);
		}
		// Resize by the first corner
		private void DragCorner1(double x, double y, bool constrain, DragContext context, BRASATRA.Focus.Model.ProjectChangedStage stage, BRASATRA.Focus.Model.AudienceZoneChangedTypes additionalMode)
		{
			// Corner1 sits at local (-Depth/2, -Width/2), so both local coordinates are negated.
			// Corner4 is pinned, and the back edge and -v side are snapped.
			PointF oldPositionF = Corner4;
			PointF epts = ToLocal(x, y);
			double dy = -epts.X - 0.5 * Depth;
			double dx = -epts.Y - 0.5 * Width;
			Depth = Depth + dy;
			Width = Width + dx;
			Corner4 = oldPositionF;
			Depth = Depth + DragContext.Snap(context, new LineSegment[] { EdgeOne }, SnapMode.Default);
			Width = Width + DragContext.Snap(context, new LineSegment[] { SideEdgeOne }, SnapMode.Default);
			Corner4 = oldPositionF;
			if (constrain)
			{
				double f1 = Depth / startDepth;
				double f2 = Width / startWidth;
				if (f1 > f2)
				{
					Width = startWidth * f1;
				}
				else
				{
					Depth = startDepth * f2;
				}
			}
			Corner4 = oldPositionF;
			RaiseChanged(edgeOneHandle.GetLocation(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | additionalMode, stage);
		}
		// Resize by the edge between the first and the second corner
		private void DragEdgeOne(double x, double y, bool constrain, DragContext context, BRASATRA.Focus.Model.ProjectChangedStage stage, BRASATRA.Focus.Model.AudienceZoneChangedTypes additionalMode)
		{
			// Only the back edge moves: depth grows by how far the pointer lies behind local
			// -Depth/2, and Corner3 is pinned so the front edge stays put.
			double oldX = Corner3X;
			double oldY = Corner3Y;
			PointF epts = ToLocal(x, y);
			double dy = -epts.X - 0.5 * Depth;
			Depth = Depth + dy;
			Corner3X = oldX;
			Corner3Y = oldY;
			PointF oldPositionF = Corner4;
			// Across the snap, Corner4 on the same front edge is pinned instead; either front
			// corner holds that edge while the width is unchanged.
			Depth = Depth + DragContext.Snap(context, new LineSegment[] { EdgeOne }, SnapMode.Default);
			Corner4 = oldPositionF;
			// Width either scales with depth from the drag start values or returns to startWidth.
			// It is set without re-pinning, so it changes symmetrically about the center line.
			if (constrain)
			{
				Width = startWidth * Depth / startDepth;
			}
			else
			{
				Width = startWidth;
			}
			RaiseChanged(edgeOneHandle.GetLocation(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | additionalMode, stage);
		}
		// Resize by the front edge
		private void DragFront(double x, double y, bool constrain, DragContext context, BRASATRA.Focus.Model.ProjectChangedStage stage, BRASATRA.Focus.Model.AudienceZoneChangedTypes additionalMode)
		{
			double oldX = Corner1X;
			double oldY = Corner1Y;
			PointF epts = ToLocal(x, y);
			// Depth grows by the pointer's excess over local +Depth/2, while Corner1 and then
			// Corner2 hold the back edge in place.
			double dy = epts.X - 0.5 * Depth;
			Depth = Depth + dy;
			Corner1X = oldX;
			Corner1Y = oldY;
			PointF oldPositionD = Corner2;
			Depth = Depth + DragContext.Snap(context, new LineSegment[] { FrontEdge }, SnapMode.Default);
			Corner2 = oldPositionD;
			if (constrain)
			{
				Width = startWidth * Depth / startDepth;
			}
			else
			{
				Width = startWidth;
			}
			RaiseChanged(frontHandle.GetLocation(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | additionalMode, stage);
		}
		// Resize by the edge between the second and the fourth corner
		private void DragSideTwo(double x, double y, bool constrain, DragContext context, BRASATRA.Focus.Model.ProjectChangedStage stage, BRASATRA.Focus.Model.AudienceZoneChangedTypes additionalMode)
		{
			PointF oldPositionC = Corner1;
			PointF epts = ToLocal(x, y);
			// dy is the width change toward the +v side. Moving the center by half of dy along v,
			// through dx and dz, while adding dy to Width keeps the -v side fixed. With Rotation
			// 0, Width 100 and pointer local Y 60, the center moves 5 and Width becomes 110,
			// leaving Corner1 in place.
			double dy = epts.Y - 0.5 * width;
			double dx = -dy * Rotation.Sin;
			double dz = dy * Rotation.Cos;
			X = X + 0.5 * dx;
			Y = Y + 0.5 * dz;
			Width = Width + dy;
			// Corner1 is pinned to its post-step position across the snap, and the final
			// assignment returns it to where it was before this event.
			PointF oldPositionC2 = Corner1;
			Width = Width + DragContext.Snap(context, new LineSegment[] { SideEdgeTwo }, SnapMode.Default);
			Corner1 = oldPositionC2;
			if (constrain)
			{
				Depth = startDepth * Width / startWidth;
			}
			else
			{
				Depth = startDepth;
			}
			Corner1 = oldPositionC;
			RaiseChanged(sideTwoHandle.GetLocation(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | additionalMode, stage);
		}
		// Resize by the edge between the third and the first corner
		private void DragSideOne(double x, double y, bool constrain, DragContext context, BRASATRA.Focus.Model.ProjectChangedStage stage, BRASATRA.Focus.Model.AudienceZoneChangedTypes additionalMode)
		{
			PointF oldPositionD = Corner2;
			PointF epts = ToLocal(x, y);
			// dy is how far the pointer lies beyond local -Width/2. The center moves half of dy
			// along -v, and Corner2 on the opposite side is pinned.
			double dy = -(epts.Y + 0.5 * width);
			double dx = dy * Rotation.Sin;
			double dz = -dy * Rotation.Cos;
			X = X + 0.5 * dx;
			Y = Y + 0.5 * dz;
			Width = Width + dy;
			PointF oldPositionD2 = Corner2;
			Width = Width + DragContext.Snap(context, new LineSegment[] { SideEdgeOne }, SnapMode.Default);
			Corner2 = oldPositionD2;
			if (constrain)
			{
				Depth = startDepth * Width / startWidth;
			}
			else
			{
				Depth = startDepth;
			}
			Corner2 = oldPositionD;
			RaiseChanged(sideOneHandle.GetLocation(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | additionalMode, stage);
		}
		/// <summary>
		/// Move the rectangle
		/// </summary>
		/// <param name="x">Horizontal position to move to</param>
		/// <param name="y">Vertical position to move to</param>
		private void DragCenter(double x, double y, bool constrain, DragContext context, BRASATRA.Focus.Model.ProjectChangedStage stage, BRASATRA.Focus.Model.AudienceZoneChangedTypes additionalMode)
		{
			// The center jumps to the pointer, then only X is replaced by the snapped value
			// computed from the corners and edges.
			X = x;
			Y = y;

			X = DragContext.Snap(X, context, new PointF[] { Corner1, Corner2, Corner3, Corner4 }, new LineSegment[] { EdgeOne, SideEdgeTwo, SideEdgeOne, FrontEdge }, SnapMode.Default);
			if (constrain)
			{
				// Snaps the move from the drag start to the nearest 45-degree direction. Odd
				// octants give a diagonal with both offsets set to the larger magnitude; even ones
				// zero the smaller offset. C# % keeps the sign, so -1 also counts as odd. From
				// start (0,0), pointer (10,3) gives (10,0) and pointer (10,8) gives (10,10).
				if (Math.Round(Math.Atan2(Y - startY, X - startX) / (Math.PI / 4)) % 2 != 0)
				{
					Y = startY + Math.Sign(Y - startY) * Math.Max(Math.Abs(Y - startY), Math.Abs(X - startX));
					X = startX + Math.Sign(X - startX) * Math.Max(Math.Abs(Y - startY), Math.Abs(X - startX));
				}
				else
				{
					if (Math.Abs(X - startX) > Math.Abs(Y - startY))
					{
						Y = startY;
					}
					else
					{
						X = startX;
					}
				}
			}
			RaiseChanged(centerHandle.GetLocation(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Position | additionalMode, stage);
		}

		private PointF ToLocal(double x, double y)
		{
			// Rotates the offset from the center into the rectangle's frame: the result's X is the
			// distance along the depth direction u and its Y the distance along the width
			// direction v. With Rotation 90 degrees, an offset of (0, 10) becomes (10, 0).
			double dx = x - X;
			double dy = y - Y;
			float epts1 = (float)(dx * Rotation.Cos + dy * Rotation.Sin);
			float epts2 = (float)(-dx * Rotation.Sin + dy * Rotation.Cos);
			return new PointF(epts1, epts2);
		}
	}
}
