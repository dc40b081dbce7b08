/*
 * Models a trapezoid placed shape from a centre point (X, Y), an Orientation vector, a Depth along
 * that vector and two edge widths. Every corner, side midpoint, edge line and outline is derived
 * from those five values. Setting any derived point only translates the shape, so resize code
 * changes a dimension and then writes an anchor point back to keep one end or side fixed.
 * Interactive editing runs through CreateHandles, UpdateHandles and OnHandleMoved: the first move
 * of a drag records the starting dimensions in the Saved* properties, each handle is sent to its
 * own move, resize or rotate routine, and OnHandleDragCompleted clears the recorded values.
 * SetFromPoints builds the shape from a dragged rectangle, and the remaining members serve
 * property bags, dimension storage, line intersections and sections along the depth.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

internal class Trapezoid : PlacedShape
{
    /// <summary>
    /// Backing field for FrontEdge, which its setter keeps at 2 or more.
    /// </summary>
    private double frontEdge;
    private double backEdge;
    /// <summary>
    /// Drag-start snapshot used by the proportional resizes and by MoveCenter. NaN means nothing
    /// has been captured yet; OnHandleMoved fills it on the first move of a drag and
    /// OnHandleDragCompleted resets it.
    /// </summary>
    private double savedDepth;
    private double savedBackEdge;
    private double savedFrontEdge;
    private double savedOriginX;
    private double savedOriginY;
    /// <summary>
    /// An empty vector here means no rotation drag is under way; Rotate captures the handle
    /// direction into it on the first move.
    /// </summary>
    private Vector2D savedOrientation;
    /// <summary>
    /// Handle fields are created together, once, in CreateHandles, and stay null until then.
    /// </summary>
    private ControlHandle rearHandle;
    private ControlHandle frontRightHandle;
    private ControlHandle leftSideHandle;
    private ControlHandle rightSideHandle;
    private ControlHandle frontLeftHandle;
    private ControlHandle bottomMidHandle;
    private ControlHandle backLeftHandle;
    private ControlHandle backRightHandle;
    private RotateHandle rotationHandle;

    /// <summary>
    ///     Initialises a new instance of the <see cref="Trapezoid" /> class.
    /// </summary>
    public Trapezoid()
    {
        // NaN is the "not captured" marker that OnHandleMoved tests with double.IsNaN, so each
        // drag starts from the current dimensions.
        SavedDepth = double.NaN;
        SavedBackEdge = double.NaN;
        SavedFrontEdge = double.NaN;
        SavedOriginX = double.NaN;
        SavedOriginY = double.NaN;
        // An empty vector is the matching marker for orientation, tested through IsEmpty.
        SavedOrientation = new Vector2D();

        Initialize();
    }

    /// <summary>
    ///     Initialises a new instance of the <see cref="Trapezoid" /> class.
    /// </summary>
    public Trapezoid(double x, double y, double depth, double front, double back, Vector2D orientation)
        : this()
    {
        Orientation = orientation;

        X = x;
        Y = y;
        // These go through the clamping setters, so a requested front width of 1 is stored as 2
        // and a depth of 0.2 as 0.5.
        Depth = depth;
        FrontEdge = front;
        BackEdge = back;

        // Handles are made only after every dimension is set, so UpdateHandles places them from
        // final values; the parameterless constructor leaves them null until CreateHandles or
        // GetOffsetPath runs.
        CreateHandles();
    }

    protected override double OriginX
    {
        get
        {
            return X;
        }

        set
        {
            // OriginX is X itself, so adding the difference amounts to X = value; the delta form
            // matches the other position setters.
            var delta = value - OriginX;
            X = X + delta;
        }
    }

    protected override double OriginY
    {
        get
        {
            return Y;
        }

        set
        {
            var delta = value - OriginY;
            Y = Y + delta;
        }
    }

    /// <summary>
    /// Midpoint of the left side, averaged from its two corners; with front 4 and back 8 it lies 3
    /// units sideways from the axis.
    /// </summary>
    public double LeftSideCenterX
    {
        get
        {
            return (FrontLeftX + BackLeftX) / 2.0;
        }

        set
        {
            // Like every derived-point setter here, this only shifts X and leaves all dimensions
            // untouched.
            var delta = value - LeftSideCenterX;
            X = X + delta;
        }
    }

    public double LeftSideCenterY
    {
        get
        {
            return (FrontLeftY + BackLeftY) / 2.0;
        }

        set
        {
            var delta = value - LeftSideCenterY;
            Y = Y + delta;
        }
    }

    public double RightSideCenterX
    {
        get
        {
            return (FrontRightX + BackRightX) / 2.0;
        }

        set
        {
            var delta = value - RightSideCenterX;
            X = X + delta;
        }
    }

    public double RightSideCenterY
    {
        get
        {
            return (FrontRightY + BackRightY) / 2.0;
        }

        set
        {
            var delta = value - RightSideCenterY;
            Y = Y + delta;
        }
    }

    /// <summary>
    /// Width of the trapezoid between the endpoints of the front edge.
    /// </summary>
    /// <value>The width of the front edge.</value>
    public virtual double FrontEdge
    {
        get
        {
            return frontEdge;
        }

        set
        {
            // Widths below 2 are raised to 2, so a dimension set never produces a degenerate edge;
            // EdgeAverage depends on this clamp.
            frontEdge = Math.Max(2, value);
        }

    }

    /// <summary>
    /// Gets or sets the width of the trapezoid between the endpoints of the rear edge.
    /// </summary>
    /// <value>The width of the rear edge.</value>
    public virtual double BackEdge
    {
        get
        {
            return backEdge;
        }

        set
        {
            backEdge = Math.Max(2, value);
        }

    }

    /// <summary>
    /// Mean of the front edge width and the rear edge width.
    /// </summary>
    public double EdgeAverage
    {
        get
        {
            return (FrontEdge + BackEdge) / 2.0;
        }
        set
        {
            // Shifts both widths by the same amount, then, if a clamp changed one of them, takes
            // the excess off the other so the mean still comes out as requested. Example: front 3,
            // back 9 (mean 6) set to 3 gives front 0 clamped to 2 and back 6; the excess 2 lowers
            // back to 4, and the mean is 3. If both widths would clamp, the mean cannot reach the
            // request and both stay at 2.
            var delta = value - EdgeAverage;
            var front = FrontEdge + delta;
            var back = BackEdge + delta;
            FrontEdge = front;
            BackEdge = back;
            // A gap above 1e-3 between the stored and requested front width shows the front clamp
            // fired; otherwise any clamp fell on the back width.
            if (Math.Abs(FrontEdge - front) > 1e-3)
            {
                BackEdge = BackEdge - (FrontEdge - front);
            }
            else
            {
                FrontEdge = FrontEdge - (BackEdge - back);
            }
        }
    }

    /// <summary>
    /// The trapezoid depth between the trapezoid's front and rear.
    /// </summary>
    /// <value>The depth.</value>
    public override double Extent
    {
        // Extent is an alias for Depth, so code working through Extent reads and writes the same
        // clamped value.
        get
        {
            return Depth;
        }
        set
        {
            Depth = value;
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
            // Depth is kept at 0.5 or more, which keeps the divisions by Depth in GetEdgeHeightAt,
            // GetEdgeHeightAtFar and GetWidthAtDepth away from zero.
            base.Depth = Math.Max(0.5, value);
        }
    }

    public Vector2D SideAngle
    {
        get
        {
            // Builds a vector from the right side's (dy, dx), running from its FrontRight corner
            // to its BackRight corner, then subtracts the left side's vector. The result reflects
            // how far the two sides diverge, and the 10-degree snaps in the edge resize methods
            // read it.
            var angle = new Vector2D(BackRightY - FrontRightY, BackRightX - FrontRightX);
            angle.Subtract(new Vector2D(BackLeftY - FrontLeftY, BackLeftX - FrontLeftX));
            return angle;
        }
    }

    public override double FrontLeftX
    {
        get
        {
            // The FrontEdge corners sit around the RearX/RearY point, offset half the front width
            // along the perpendicular (Sin, -Cos). When Cos is 1 and Sin is 0, FrontLeft is
            // (RearX, RearY - FrontEdge/2).
            return RearX + Orientation.Sin * FrontEdge / 2;
        }
        set
        {
            // Moves the whole shape so this corner lands on the value; widths and depth do not
            // change.
            var delta = value - FrontLeftX;
            X = X + delta;
        }
    }

    public override double FrontLeftY
    {
        get
        {
            return RearY - Orientation.Cos * FrontEdge / 2;
        }
        set
        {
            var delta = value - FrontLeftY;
            Y = Y + delta;
        }
    }

    public override double FrontRightX
    {
        get
        {
            return RearX - Orientation.Sin * FrontEdge / 2;
        }
        set
        {
            var delta = value - FrontRightX;
            X = X + delta;
        }
    }

    public override double FrontRightY
    {
        get
        {
            return RearY + Orientation.Cos * FrontEdge / 2;
        }
        set
        {
            var delta = value - FrontRightY;
            Y = Y + delta;
        }
    }

    public override double RearX
    {
        get
        {
            // The rear point lies half the depth behind the centre against Orientation;
            // ForwardCenterX lies the same distance ahead, so the two always straddle X.
            return X - Orientation.Cos * Depth / 2;
        }
        set
        {
            var delta = value - RearX;
            X = X + delta;
        }
    }

    public override double RearY
    {
        get
        {
            return Y - Orientation.Sin * Depth / 2;
        }
        set
        {
            var delta = value - RearY;
            Y = Y + delta;
        }
    }

    public override double ForwardCenterX
    {
        get
        {
            // The forward point lies half the depth ahead of the centre along Orientation; the
            // BackEdge corners are placed around it.
            return X + Orientation.Cos * Depth / 2;
        }
        protected set
        {
            var delta = value - ForwardCenterX;
            X = X + delta;
        }
    }

    public override double ForwardCenterY
    {
        get
        {
            return Y + Orientation.Sin * Depth / 2;
        }
        protected set
        {
            var delta = value - ForwardCenterY;
            Y = Y + delta;
        }
    }

    public override double BackLeftX
    {
        get
        {
            // The BackEdge corners use the same perpendicular offsets as the FrontEdge ones,
            // around the forward point and scaled by BackEdge.
            return ForwardCenterX + Orientation.Sin * BackEdge / 2;
        }
        set
        {
            var delta = value - BackLeftX;
            X = X + delta;
        }
    }

    public override double BackLeftY
    {
        get
        {
            return ForwardCenterY - Orientation.Cos * BackEdge / 2;
        }
        set
        {
            var delta = value - BackLeftY;
            Y = Y + delta;
        }
    }

    public override double BackRightX
    {
        get
        {
            return ForwardCenterX - Orientation.Sin * BackEdge / 2;
        }
        set
        {
            var delta = value - BackRightX;
            X = X + delta;
        }
    }

    public override double BackRightY
    {
        get
        {
            return ForwardCenterY + Orientation.Cos * BackEdge / 2;
        }
        set
        {
            var delta = value - BackRightY;
            Y = Y + delta;
        }
    }

    public PointF FrontLeftPoint
    {
        get
        {
            // Coordinates are narrowed to float for System.Drawing, so these points carry less
            // precision than the double properties.
            return new PointF((float)FrontLeftX, (float)FrontLeftY);
        }
        set
        {
            // Setting a point property translates the shape twice, once per axis, and never
            // resizes it.
            FrontLeftX = value.X;
            FrontLeftY = value.Y;
        }
    }

    public PointF FrontRightPoint
    {
        get
        {
            return new PointF((float)FrontRightX, (float)FrontRightY);
        }
        set
        {
            FrontRightX = value.X;
            FrontRightY = value.Y;
        }
    }

    public PointF BackLeftPoint
    {
        get
        {
            return new PointF((float)BackLeftX, (float)BackLeftY);
        }
        set
        {
            BackLeftX = value.X;
            BackLeftY = value.Y;
        }
    }

    public PointF BackRightPoint
    {
        get
        {
            return new PointF((float)BackRightX, (float)BackRightY);
        }
        set
        {
            BackRightX = value.X;
            BackRightY = value.Y;
        }
    }

    public PointF LeftSideCenter
    {
        get
        {
            return new PointF((float)LeftSideCenterX, (float)LeftSideCenterY);
        }
        set
        {
            LeftSideCenterX = value.X;
            LeftSideCenterY = value.Y;
        }
    }

    public PointF RightSideCenter
    {
        get
        {
            return new PointF((float)RightSideCenterX, (float)RightSideCenterY);
        }
        set
        {
            RightSideCenterX = value.X;
            RightSideCenterY = value.Y;
        }
    }

    public virtual LineSegment FrontEdgeLine
    {
        get
        {
            // The four edge lines chain end to start (front, right, back, left), so together they
            // trace the outline in one direction.
            return new LineSegment(FrontLeftPoint, FrontRightPoint);
        }
    }

    public virtual LineSegment RightEdgeLine
    {
        get
        {
            return new LineSegment(FrontRightPoint, BackRightPoint);
        }
    }

    public virtual LineSegment BackEdgeLine
    {
        get
        {
            return new LineSegment(BackRightPoint, BackLeftPoint);
        }
    }

    public virtual LineSegment LeftEdgeLine
    {
        get
        {
            return new LineSegment(BackLeftPoint, FrontLeftPoint);
        }
    }

    public PointF[] Corners
    {
        get
        {
            // Corners are listed in outline order, each one starting the matching entry of
            // EdgeLines.
            var corners = new PointF[4];
            corners[0] = FrontLeftPoint;
            corners[1] = FrontRightPoint;
            corners[2] = BackRightPoint;
            corners[3] = BackLeftPoint;
            return corners;
        }
    }

    protected override LineSegment[] EdgeLines
    {
        get
        {
            // Edge order matches Corners and the direction used by GetPath.
            var lines = new LineSegment[4];
            lines[0] = FrontEdgeLine;
            lines[1] = RightEdgeLine;
            lines[2] = BackEdgeLine;
            lines[3] = LeftEdgeLine;
            return lines;
        }
    }

    /// <summary>
    /// Depth at drag start; the proportional resizes divide by it and scale from it, so changes do
    /// not compound across the moves of one drag.
    /// </summary>
    protected double SavedDepth
    {
        get => savedDepth;

        set => savedDepth = value;
    }

    protected double SavedBackEdge
    {
        get => savedBackEdge;

        set => savedBackEdge = value;
    }

    protected double SavedFrontEdge
    {
        get => savedFrontEdge;

        set => savedFrontEdge = value;
    }

    protected double SavedOriginX
    {
        get => savedOriginX;

        set => savedOriginX = value;
    }

    protected double SavedOriginY
    {
        get => savedOriginY;

        set => savedOriginY = value;
    }

    /// <summary>
    /// The setter is private, so only this class marks or clears a rotation in progress.
    /// </summary>
    protected Vector2D SavedOrientation
    {
        get => savedOrientation;
        private set => savedOrientation = value;
    }

    /// <summary>
    /// Sits at the rear point and drives ResizeDepthKeepingFront.
    /// </summary>
    protected ControlHandle RearHandle
    {
        get => rearHandle;
        private set => rearHandle = value;
    }

    /// <summary>
    /// Despite its name, this handle sits at the forward point and drives ResizeDepthKeepingRear.
    /// </summary>
    protected ControlHandle FrontRightHandle
    {
        get => frontRightHandle;
        private set => frontRightHandle = value;
    }

    protected ControlHandle LeftSideHandle
    {
        get => leftSideHandle;
        private set => leftSideHandle = value;
    }

    protected ControlHandle RightSideHandle
    {
        get => rightSideHandle;
        private set => rightSideHandle = value;
    }

    protected ControlHandle FrontLeftHandle
    {
        get => frontLeftHandle;
        private set => frontLeftHandle = value;
    }

    /// <summary>
    /// Sits at the FrontRight corner and drives ResizeFrontFromRight.
    /// </summary>
    protected ControlHandle BottomMidHandle
    {
        get => bottomMidHandle;
        private set => bottomMidHandle = value;
    }

    protected ControlHandle BackLeftHandle
    {
        get => backLeftHandle;
        private set => backLeftHandle = value;
    }

    protected ControlHandle BackRightHandle
    {
        get => backRightHandle;
        private set => backRightHandle = value;
    }

    /// <summary>
    /// Turns the shape in 180-degree steps through Rotate; UpdateHandles keeps it centred on the
    /// origin.
    /// </summary>
    protected RotateHandle RotationHandle
    {
        get => rotationHandle;
        private set => rotationHandle = value;
    }

    public virtual void SetBackEdgeFromAngle(double angle)
    {

        // The full angle between the sides is split evenly, so each side leans by half of it over
        // the depth. Example: front 4, depth 10, angle π/2 gives tan(π/4) = 1, so back = 4 + 20 =
        // 24. The result still passes through the minimum of 2.
        angle /= 2;
        BackEdge = FrontEdge + 2 * Depth * Math.Tan(angle);
    }

    public virtual void SetFrontEdgeFromAngle(double angle)
    {

        angle /= 2;
        // Inverse of SetBackEdgeFromAngle: keeps BackEdge and derives the front width, which is
        // clamped to 2 if the angle is wide enough to drive it lower.
        FrontEdge = BackEdge - 2 * Depth * Math.Tan(angle);
    }

    public override string GetShapeName()
    {
        return "Trapezoid";
    }

    public override object Clone()
    {
        // Orientation is cloned so the copy does not share the vector; attributes are copied
        // separately after construction.
        var clone = new Trapezoid(X, Y, Depth, FrontEdge, BackEdge, Orientation.Clone());
        Attributes.CopyTo(clone);
        return clone;
    }

    public override List<ControlHandle> CreateHandles()
    {
        // The null check makes this idempotent: handles and their event subscriptions are created
        // only once, and later calls just collect and reposition them.
        if (CenterHandle == null)
        {
            // The centre handle is marked not free; it drives MoveCenter.
            CenterHandle = new ControlHandle(0, 0, HandleStyle.Move,
                              this, false) {
                IsFree = false
            };

            CenterHandle.DragCompleted += OnHandleDragCompleted;
            CenterHandle.Moved += OnHandleMoved;

            RearHandle = new ControlHandle(0, 0, HandleStyle.Resize,
                              this, false);
            RearHandle.DragCompleted += OnHandleDragCompleted;
            RearHandle.Moved += OnHandleMoved;
            FrontRightHandle = new ControlHandle(0, 0, HandleStyle.Resize,
                              this, false);
            FrontRightHandle.DragCompleted += OnHandleDragCompleted;
            FrontRightHandle.Moved += OnHandleMoved;
            LeftSideHandle = new ControlHandle(0, 0, HandleStyle.Resize,
                              this, false);
            LeftSideHandle.DragCompleted += OnHandleDragCompleted;
            LeftSideHandle.Moved += OnHandleMoved;
            RightSideHandle = new ControlHandle(0, 0, HandleStyle.Resize,
                              this, false);
            RightSideHandle.DragCompleted += OnHandleDragCompleted;
            RightSideHandle.Moved += OnHandleMoved;
            FrontLeftHandle = new ControlHandle(0, 0, HandleStyle.Resize,
                              this, false);
            FrontLeftHandle.DragCompleted += OnHandleDragCompleted;
            FrontLeftHandle.Moved += OnHandleMoved;
            BottomMidHandle = new ControlHandle(0, 0, HandleStyle.Resize,
                              this, false);
            BottomMidHandle.DragCompleted += OnHandleDragCompleted;
            BottomMidHandle.Moved += OnHandleMoved;
            BackLeftHandle = new ControlHandle(0, 0, HandleStyle.Resize,
                              this, false);
            BackLeftHandle.DragCompleted += OnHandleDragCompleted;
            BackLeftHandle.Moved += OnHandleMoved;
            BackRightHandle = new ControlHandle(0, 0, HandleStyle.Resize,
                              this, false);
            BackRightHandle.DragCompleted += OnHandleDragCompleted;
            BackRightHandle.Moved += OnHandleMoved;
            // UpdateHandles sets Radius to 15 right after, on every call, so the value given here
            // does not last.
            RotationHandle = new RotateHandle(0, 0, 20,
                    new Vector2D(Orientation.Angle + 180), 1, this, false);
            RotationHandle.Moved += OnHandleMoved;
            RotationHandle.DragCompleted += OnHandleDragCompleted;
        }
        // Collected before UpdateHandles runs; the list holds the handle objects, so their
        // refreshed positions still show through it.
        List<ControlHandle> handles = GetAllHandles();
        UpdateHandles();
        return handles;
    }

    public override GraphicsPath GetPath()
    {
        var path = new GraphicsPath();
        // Each AddLine continues the open figure, giving front, right and back; CloseFigure adds
        // the left edge back to the start.
        path.AddLine(FrontEdgeLine.Start, FrontEdgeLine.End);
        path.AddLine(RightEdgeLine.Start, RightEdgeLine.End);
        path.AddLine(BackEdgeLine.Start, BackEdgeLine.End);
        path.CloseFigure();
        return path;
    }

    public override GraphicsPath GetOffsetPath(double offset)
    {
        // Creates the handles on demand because the offset direction is read from RotationHandle.
        if (RotationHandle == null)
        {
            CreateHandles();
        }

        // The offset direction is the rotation handle's angle measured from Vector2D.Forward.
        return CreateOffsetPath(
          new Vector2D(RotationHandle.Direction.Angle - Vector2D.Forward.Angle),
          offset);
    }

    public override List<GraphicsPath> GetIntersectionPaths(double x, double y, Vector2D direction)
    {
        // Intersects the line through (x, y) along direction with each edge in turn: left, front,
        // right, back. NaN coordinates mean that edge was not hit.
        var points = new List<PointF>();
        var first = ArcPathBuilder.Project(x, y, direction,
                                            BackLeftX,
                                            BackLeftY,
                                            FrontLeftX,
                                            FrontLeftY);
        if (!float.IsNaN(first.X) &&
                !float.IsNaN(first.Y))
        {
            points.Add(first);
        }

        var second = ArcPathBuilder.Project(x, y, direction,
                                             FrontLeftX,
                                             FrontLeftY,
                                             FrontRightX,
                                             FrontRightY);
        // A line through a corner hits both adjacent edges at the same point, so a hit equal to an
        // earlier one is skipped to avoid a zero-length duplicate.
        if ((!float.IsNaN(second.X) && !float.IsNaN(second.Y)) &&
                 (points.Count == 0 || first != second))
        {
            points.Add(second);
        }

        var third = ArcPathBuilder.Project(x, y, direction,
                                            FrontRightX,
                                            FrontRightY,
                                            BackRightX,
                                            BackRightY);
        if ((!float.IsNaN(third.X) && !float.IsNaN(third.Y)) &&
                 (points.Count == 0 || (first != third && second != third)))
        {
            points.Add(third);
        }

        var fourth = ArcPathBuilder.Project(x, y, direction,
                                             BackRightX,
                                             BackRightY,
                                             BackLeftX,
                                             BackLeftY);
        if ((!float.IsNaN(fourth.X) && !float.IsNaN(fourth.Y)) &&
                 (points.Count == 0 || (first != fourth && second != fourth && third != fourth)))
        {
            points.Add(fourth);
        }

        var paths = new List<GraphicsPath>();
        // No hits give an empty list, not a null.
        if (!(points.Count > 0))
        {
            return paths;

        }

        // An odd count has its last point repeated so the loop below can pair points two by two;
        // that last pair becomes a zero-length segment.
        if (points.Count % 2 > 0)
        {
            points.Add(points[points.Count - 1]);
        }

        // After sorting, points 0–1, 2–3 and so on form the segments, so PointSorter.Compare
        // decides which hits are paired.
        points.Sort(PointSorter.Compare);
        var i = 0;
        while (i < points.Count)
        {
            var path = new GraphicsPath();
            // Each endpoint passes through the six-argument Project overload with the line's
            // origin and direction before it becomes part of the path.
            var start = ArcPathBuilder.Project(points[i].X, points[i].Y, 0d, x, y, direction);
            var end = ArcPathBuilder.Project(points[i + 1].X, points[i + 1].Y, 0d, x, y, direction);
            path.AddLine(start.X, start.Y, end.X, end.Y);
            paths.Add(path);
            i = i + 2;
        }

        return paths;
    }

    public PropertyBag BuildPropertyBag()
    {
        // Each key is written in three sections (value, label, unit), so a reader can match a
        // value to its caption and unit by key.
        var bag = new PropertyBag();
        var section = "Properties";
        PropertyHelper.Write(bag, section, "Depth", Depth);
        PropertyHelper.Write(bag, section, "FrontEdge", FrontEdge);
        PropertyHelper.Write(bag, section, "BackEdge", BackEdge);
        // Orientation is stored as its Angle, listed in the Units section as degrees.
        PropertyHelper.Write(bag, section, "Orientation", Orientation.Angle);
        PropertyHelper.Write(bag, section, "X", X);
        PropertyHelper.Write(bag, section, "Y", Y);
        PropertyHelper.Write(bag, section, "Label", Label);

        section = "Labels";
        PropertyHelper.Write(bag, section, "Depth", "Depth");
        PropertyHelper.Write(bag, section, "FrontEdge", "FrontEdge");
        PropertyHelper.Write(bag, section, "BackEdge", "BackEdge");
        PropertyHelper.Write(bag, section, "Orientation", "Orientation");
        PropertyHelper.Write(bag, section, "X", "X");
        PropertyHelper.Write(bag, section, "Y", "Y");
        PropertyHelper.Write(bag, section, "Label", "Label");

        // Lengths are in metres; Label has an empty unit.
        section = "Units";
        PropertyHelper.Write(bag, section, "Depth", "m");
        PropertyHelper.Write(bag, section, "FrontEdge", "m");
        PropertyHelper.Write(bag, section, "BackEdge", "m");
        PropertyHelper.Write(bag, section, "Orientation", "degree");
        PropertyHelper.Write(bag, section, "X", "m");
        PropertyHelper.Write(bag, section, "Y", "m");
        PropertyHelper.Write(bag, section, "Label", "");

        return bag;
    }

    /// <summary>
    /// Adapts the pose from the given points.
    /// </summary>
    public override void SetFromPoints(PointF start, PointF end, ConstraintSolver solver, bool proportional)
    {

        // Builds the shape from a dragged rectangle. The horizontal span becomes the depth and the
        // vertical span the wider edge, and the other edge is a third of it. The orientation is
        // reset first, so the derived points below use a fixed direction.
        Orientation = new Vector2D(0d);
        Depth = Math.Abs(end.X - start.X);

        var height = Math.Abs(end.Y - start.Y);
        var ratio = 3.0;
        PointF depthAnchor;
        double back, front;
        PointF edgeAnchor;
        PointF anchor;

        // A rightward drag pins the rear point to start.X and puts the tall edge at the forward
        // end (BackEdge); a leftward or zero-width drag pins the forward point and uses FrontEdge.
        // A zero width gives the minimum depth of 0.5.
        if (end.X > start.X)
        {
            RearX = start.X;
            BackEdge = height;
        }
        else
        {
            ForwardCenterX = start.X;
            FrontEdge = height;
        }

        // Centres the shape vertically between the two pointer positions.
        RearY = (start.Y + end.Y) / 2;

        // Records the pinned end so it can be restored after the snap changes Depth, which grows
        // or shrinks about the centre.
        depthAnchor = GetDepthAnchor(start, end);

        if (end.X > start.X)
        {
            // The snap correction is added to Depth and measured on the edge line at the moving
            // end.
            Depth += ConstraintSolver.Snap(solver,
                new[]{
                                         BackEdgeLine
                                 },
                SnapMode.Default);
        }
        else
        {
            Depth += ConstraintSolver.Snap(solver,
                new[]{
                                         FrontEdgeLine
                                 },
                SnapMode.Default);
        }

        SetDepthAnchor(start, end, depthAnchor);


        // Records the corner chosen by drag quadrant so the edge changes below can be undone
        // positionally by SetEdgeAnchor.
        edgeAnchor = GetEdgeAnchor(start, end);

        // The quadrant picks the wide edge and the fixed corner. Example: start (0, 0), end (30,
        // -12) goes to the third branch, so BackEdge 12, FrontEdge 4, anchored at BackRightPoint.
        if (end.Y > start.Y && end.X > start.X)
        {
            FrontEdge = BackEdge / ratio;
            // The snap correction is applied through EdgeAverage so both widths move together.
            EdgeAverage = EdgeAverage + ConstraintSolver.Snap(solver,
                    new[]{
                                          new LineSegment(BackLeftPoint, BackRightPoint)
                        }, false,

                SnapMode.Default);

            // Reapplies the 3:1 ratio because the snap shifted both widths by the same amount.
            FrontEdge = BackEdge / ratio;
        }
        else if (end.Y > start.Y && end.X <= start.X)
        {
            BackEdge = FrontEdge / ratio;
            EdgeAverage = EdgeAverage + ConstraintSolver.Snap(solver,
                    new[]{
                                          new LineSegment(FrontLeftPoint, FrontRightPoint)
                        }, false,

                SnapMode.Default);

            BackEdge = FrontEdge / ratio;
        }
        else if (end.X > start.X)
        {
            FrontEdge = BackEdge / ratio;
            EdgeAverage = EdgeAverage + ConstraintSolver.Snap(solver,
                    new[]{
                                          new LineSegment(BackRightPoint, BackLeftPoint)
                        }, false,
                SnapMode.Default);

            FrontEdge = BackEdge / ratio;
        }
        else
        {
            BackEdge = FrontEdge / ratio;

            EdgeAverage = EdgeAverage + ConstraintSolver.Snap(solver,
                    new[]{
                                          new LineSegment(FrontRightPoint, FrontLeftPoint)
                        }, false,

                SnapMode.Default);

            BackEdge = FrontEdge / ratio;
        }

        // Shifts the shape so the recorded corner is back where it was before the widths changed.
        SetEdgeAnchor(start, end, edgeAnchor);


        // Without the proportional flag the rectangle's own proportions stand.
        if (!proportional)
        {
            return;
        }

        back = BackEdge;
        front = FrontEdge;

        // Makes the shape less elongated: if the depth exceeds both widths, the wide edge takes
        // the depth and the other a third of it; otherwise the depth takes the larger width.
        // Example: depth 30, back 12, front 4 gives back 30 and front 10.
        if (Depth > front && Depth > back)
        {
            anchor = GetEdgeAnchor(start, end);
            if (back > front)
            {
                BackEdge = Depth;
                FrontEdge = BackEdge / ratio;
            }
            else
            {
                FrontEdge = Depth;
                BackEdge = FrontEdge / ratio;
            }

            SetEdgeAnchor(start, end, anchor);
        }
        else
        {
            anchor = GetDepthAnchor(start, end);
            // Depth takes the larger width, and the recorded end point is restored so the pinned
            // end stays at start.X.
            Depth = Math.Max(back, front);
            SetDepthAnchor(start, end, anchor);
        }
    }

    public override void WriteDimensions(IPropertySink sink, string prefix)
    {
        // Adds the three dimensions after whatever the base writes under the same prefix.
        base.WriteDimensions(sink, prefix);
        PropertyHelper.Write(sink, prefix, "Depth", Depth);
        PropertyHelper.Write(sink, prefix, "FrontEdge", FrontEdge);
        PropertyHelper.Write(sink, prefix, "BackEdge", BackEdge);
    }

    protected override void ReadDimensions(IPropertySink source, string prefix)
    {
        // The current values are passed as defaults, and each value goes through its clamping
        // setter, so an unreadable depth of 0 is stored as 0.5.
        Depth = source.Read(prefix + ".Depth", Depth);
        FrontEdge = source.Read(prefix + ".FrontEdge", FrontEdge);
        BackEdge = source.Read(prefix + ".BackEdge", BackEdge);
    }


    /// <summary>
    /// Point at the anchor's near distance along the axis, offset sideways by half the width there;
    /// GetLeftSideX uses the opposite sign.
    /// </summary>
    public override double GetRightSideX(EdgeAnchor anchor)
    {
        return GetAnchorX(anchor) + Orientation.Sin * GetEdgeHeightAt(anchor) / 2;
    }


    public override double GetRightSideY(EdgeAnchor anchor)
    {
        return GetAnchorY(anchor) - Orientation.Cos * GetEdgeHeightAt(anchor) / 2;
    }


    public override double GetLeftSideX(EdgeAnchor anchor)
    {
        return GetAnchorX(anchor) - Orientation.Sin * GetEdgeHeightAt(anchor) / 2;
    }


    public override double GetLeftSideY(EdgeAnchor anchor)
    {
        return GetAnchorY(anchor) + Orientation.Cos * GetEdgeHeightAt(anchor) / 2;
    }


    /// <summary>
    /// Same as the near-side methods, but at the anchor's far distance and with the width
    /// interpolated there.
    /// </summary>
    public override double GetFarRightX(EdgeAnchor anchor)
    {
        return GetFarAnchorX(anchor) + Orientation.Sin * GetEdgeHeightAtFar(anchor) / 2;
    }


    public override double GetFarRightY(EdgeAnchor anchor)
    {
        return GetFarAnchorY(anchor) - Orientation.Cos * GetEdgeHeightAtFar(anchor) / 2;
    }


    public override double GetFarLeftX(EdgeAnchor anchor)
    {
        return GetFarAnchorX(anchor) - Orientation.Sin * GetEdgeHeightAtFar(anchor) / 2;
    }


    public override double GetFarLeftY(EdgeAnchor anchor)
    {
        return GetFarAnchorY(anchor) + Orientation.Cos * GetEdgeHeightAtFar(anchor) / 2;
    }


    public override double GetAnchorX(EdgeAnchor anchor)
    {
        // Distance 0 gives the rear point and distance Depth the forward point. Example: X 10, Cos
        // 1, Depth 6, NearDistance 2 gives 10 - (3 - 2) = 9.
        return X - Orientation.Cos * (Depth / 2 - anchor.NearDistance);
    }


    public override double GetAnchorY(EdgeAnchor anchor)
    {
        return Y - Orientation.Sin * (Depth / 2 - anchor.NearDistance);
    }


    public override double GetFarAnchorX(EdgeAnchor anchor)
    {
        return X - Orientation.Cos * (Depth / 2 - anchor.FarDistance);
    }


    public override double GetFarAnchorY(EdgeAnchor anchor)
    {
        return Y - Orientation.Sin * (Depth / 2 - anchor.FarDistance);
    }


    /// <summary>
    /// Builds the four corners of the slice between the anchor's near and far distances: each depth
    /// yields a +half and a -half width point, tagged with the anchor's height at that depth.
    /// </summary>
    public override ICollection<OutlineSegment> CreateSections(EdgeAnchor anchor)
    {
        var edges = new List<Edge>();
        edges.Add(new Edge(anchor.NearDistance, GetWidthAtDepth(anchor.NearDistance) / 2, anchor.NearHeight));
        edges.Add(new Edge(anchor.NearDistance, -GetWidthAtDepth(anchor.NearDistance) / 2, anchor.NearHeight));
        edges.Add(new Edge(anchor.FarDistance, GetWidthAtDepth(anchor.FarDistance) / 2, anchor.FarHeight));
        edges.Add(new Edge(anchor.FarDistance, -GetWidthAtDepth(anchor.FarDistance) / 2, anchor.FarHeight));
        var sections = new List<OutlineSegment>();
        // Edges 1–3 and 0–2 form two triangles that share the diagonal from the near -half point
        // to the far +half point, together covering the slice.
        sections.Add(new OutlineSegment(edges.Skip(1).Take(3)));
        sections.Add(new OutlineSegment(edges.Take(3)));
        return sections;
    }

    protected override void UpdateHandles()
    {
        // Moves every handle to its current geometric position; it must run after any change so
        // the handles follow the shape.
        base.UpdateHandles();
        CenterHandle.X = OriginX;
        CenterHandle.Y = OriginY;
        RearHandle.X = RearX;
        RearHandle.Y = RearY;
        RearHandle.ShowsHeading = true;
        RearHandle.Heading.Angle = Orientation.Angle;
        // FrontRightHandle goes to the forward point, not to a corner; BottomMidHandle takes the
        // FrontRight corner below.
        FrontRightHandle.X = ForwardCenterX;
        FrontRightHandle.Y = ForwardCenterY;
        FrontRightHandle.ShowsHeading = true;
        FrontRightHandle.Heading.Angle = Orientation.Angle;
        LeftSideHandle.X = (FrontLeftX + BackLeftX) / 2;
        LeftSideHandle.Y = (FrontLeftY + BackLeftY) / 2;
        LeftSideHandle.ShowsHeading = true;
        // Side and corner handles point perpendicular to Orientation, -90 on the left and +90 on
        // the right, to show the resize direction.
        LeftSideHandle.Heading.Angle = Orientation.Angle - 90;
        RightSideHandle.X = (FrontRightX + BackRightX) / 2;
        RightSideHandle.Y = (FrontRightY + BackRightY) / 2;
        RightSideHandle.ShowsHeading = true;
        RightSideHandle.Heading.Angle = Orientation.Angle + 90;
        FrontLeftHandle.X = FrontLeftX;
        FrontLeftHandle.Y = FrontLeftY;
        FrontLeftHandle.ShowsHeading = true;
        FrontLeftHandle.Heading.Angle = Orientation.Angle - 90;
        BottomMidHandle.X = FrontRightX;
        BottomMidHandle.Y = FrontRightY;
        BottomMidHandle.ShowsHeading = true;
        BottomMidHandle.Heading.Angle = Orientation.Angle + 90;
        BackLeftHandle.X = BackLeftX;
        BackLeftHandle.Y = BackLeftY;
        BackLeftHandle.ShowsHeading = true;
        BackLeftHandle.Heading.Angle = Orientation.Angle - 90;
        BackRightHandle.X = BackRightX;
        BackRightHandle.Y = BackRightY;
        BackRightHandle.ShowsHeading = true;
        BackRightHandle.Heading.Angle = Orientation.Angle + 90;
        RotationHandle.CenterX = OriginX;
        RotationHandle.CenterY = OriginY;
        // During a rotation drag the handle direction is left alone, so a refresh does not snap it
        // back while the user is still turning.
        if (SavedOrientation.IsEmpty)
        {
            RotationHandle.Direction
                = new Vector2D(Orientation.Angle + Vector2D.Forward.Angle);
        }

        // Overrides the radius given at creation on every refresh.
        RotationHandle.Radius = 15;
    }

    protected override void OnHandleMoved(
        object handle, double x,
        double y, bool modifier,
        ConstraintSolver solver, DragMode mode)
    {
        // Moves before the drag completes are tagged Preview so listeners can tell them from the
        // final change.
        var kind = mode == DragMode.Completed
                                      ? ChangeKind.None :
                                      ChangeKind.Preview;
        // The NaN checks capture the starting values only on the first move of a drag, so every
        // later move works from the same baseline until OnHandleDragCompleted resets them.
        if (double.IsNaN(SavedDepth))
        {
            SavedDepth = Extent;
        }

        if (double.IsNaN(SavedBackEdge))
        {
            SavedBackEdge = BackEdge;
        }

        if (double.IsNaN(SavedFrontEdge))
        {
            SavedFrontEdge = FrontEdge;
        }

        if (double.IsNaN(SavedOriginX))
        {
            SavedOriginX = OriginX;
        }

        if (double.IsNaN(SavedOriginY))
        {
            SavedOriginY = OriginY;
        }

        // Outside a rotation drag, the rotation handle is pointed opposite the orientation, which
        // is where Rotate expects it.
        if (SavedOrientation.IsEmpty)
        {
            RotationHandle.Direction = new Vector2D(Orientation.Angle + 180);
        }

        // The attribute state is captured once, at the first move of the drag.
        if (DragStartState == null)
        {
            DragStartState = Attributes.Capture(this);
        }

        // Handles are matched by reference; each one leads to exactly one routine, and the base
        // class handles anything unknown.
        if (handle == CenterHandle)
        {
            MoveCenter(x, y, modifier, solver, mode, kind);
        }
        else if (handle == RearHandle)
        {
            ResizeDepthKeepingFront(x, y, modifier, solver, mode, kind);
        }
        else if (handle == FrontRightHandle)
        {
            ResizeDepthKeepingRear(x, y, modifier, solver, mode, kind);
        }
        else if (handle == LeftSideHandle)
        {
            ResizeFromLeftSide(x, y, modifier, solver, mode, kind);
        }
        else if (handle == RightSideHandle)
        {
            ResizeFromRightSide(x, y, modifier, solver, mode, kind);
        }
        else if (handle == BackLeftHandle)
        {
            ResizeBackFromLeft(x, y, modifier, solver, mode, kind);
        }
        else if (handle == BackRightHandle)
        {
            ResizeBackFromRight(x, y, modifier, solver, mode, kind);
        }
        else if (handle == FrontLeftHandle)
        {
            ResizeFrontFromLeft(x, y, modifier, solver, mode, kind);
        }
        else if (handle == BottomMidHandle)
        {
            ResizeFrontFromRight(x, y, modifier, solver, mode, kind);
        }
        else if (handle.Equals(RotationHandle))
        {
            Rotate(x, y, mode, kind);
        }
        else
        {
            // Other handles go to the base class; only when that was the orientation handle does
            // the rotation handle need to be realigned and a rotation announced.
            base.OnHandleMoved(handle, x, y, modifier, solver, mode);
            if (handle != OrientationHandle)
            {

                return;
            }

            RotationHandle.Direction.Angle = Orientation.Angle + 180;
            NotifyChanged(RotationHandle.GetChangeSource(),
                ChangeKind.Rotation | kind,
                DragMode.Continuous);
        }
    }

    /// <summary>
    /// Turns the trapezoid in steps of 180 degrees while the rotation handle is dragged.
    /// </summary>
    private void Rotate(double x, double y, DragMode mode, ChangeKind kind)
    {
        // Remembers the handle direction at the start of the turn; this also marks the rotation as
        // in progress for UpdateHandles and OnHandleMoved.
        if (SavedOrientation.IsEmpty)
        {
            SavedOrientation = RotationHandle.Direction.Clone();
        }

        var dx = x - OriginX;
        var dy = y - OriginY;
        // Pointer direction from the centre, built from (dy, dx) and made relative to Orientation.
        var direction = new Vector2D(dy, dx);
        direction.Subtract(Orientation);

        // Rounds the relative angle to a multiple of 180, so the handle only flips between the two
        // ends. For example, a relative angle of 100 gives round(0.56) × 180 = 180, and 60 gives
        // 0.
        var step = Math.Round(direction.Angle / 180) * 180;
        var previous = RotationHandle.Direction.Clone();
        RotationHandle.Direction.Angle = Orientation.Angle + step;

        if (mode == DragMode.Completed)
        {
            // Position is restored after the orientation changes so the shape stays where it was.
            var position = Position;
            // Detects a flip. The handle rests at Orientation + 180, and then the expression is 0,
            // so nothing changes. If it ended at Orientation + 0, the expression is 180: front and
            // back widths swap, and the orientation below turns by 180 to match.
            if (Math.Abs((Orientation.Angle - RotationHandle.Direction.Angle + 180) % 360) > 45)
            {
                // A RightTrapezoid also toggles IsMirrored as part of the flip.
                if (this is RightTrapezoid)
                {
                    ((RightTrapezoid)this).IsMirrored =
                        !((RightTrapezoid)this).IsMirrored;
                }

                var swap = FrontEdge;
                FrontEdge = BackEdge;
                BackEdge = swap;
            }

            // The new orientation is the handle direction minus 180, reversing the offset the
            // handle keeps.
            Orientation = new Vector2D(RotationHandle.Direction.Angle - 180);
            Position = position;
            // Listeners are told of a completed rotation only if the final direction differs from
            // the drag-start one.
            if (Math.Abs(SavedOrientation.Angle - RotationHandle.Direction.Angle)
                                     > 1e-3)
            {
                NotifyChanged(RotationHandle.GetChangeSource(),
                    ChangeKind.Rotation,
                    mode);
            }
        }
        else if (Math.Abs(previous.Angle - RotationHandle.Direction.Angle)
                                 > 1e-3)
        {
            // During the drag, a notification goes out only when the snapped direction actually
            // changed, not on every pointer move.
            NotifyChanged(RotationHandle.GetChangeSource(),
                ChangeKind.Rotation | kind,
                DragMode.Continuous);
        }
    }


    private void ResizeFrontFromRight(double x, double y, bool snapAngle,
                                      ConstraintSolver solver, DragMode mode, ChangeKind kind)
    {
        // Measures from the opposite (FrontLeft) corner and projects the pointer onto the edge
        // direction.
        var dy = y - FrontLeftY;
        var dx = x - FrontLeftX;
        var direction = new Vector2D(dy, dx);
        direction.Subtract(Orientation);
        direction.Subtract(Vector2D.Sideways);

        var distance = Math.Sqrt(dx * dx + dy * dy);
        // The edge stays centred on the axis, so the difference is doubled. Example: FrontEdge 4
        // and a projection of 5 give delta 1, so FrontEdge becomes 6 and each corner moves out by
        // 1.
        var delta = distance * direction.Cos - FrontEdge;
        FrontEdge += 2 * delta;
        // The snap correction is doubled for the same reason: it applies to one corner but widens
        // the edge symmetrically.
        FrontEdge += 2 * ConstraintSolver.Snap(solver, new[]{
                                                  new LineSegment(FrontLeftPoint, FrontRightPoint)
                                  },
                false,
                SnapMode.Default);
        if (snapAngle)
        {
            // With the modifier, the front width is recomputed so the angle between the sides is a
            // multiple of 0.17453292519943295 radians (π/18, that is 10 degrees).
            SetFrontEdgeFromAngle(0.17453292519943295 * Math.Round(SideAngle.Radians /
                                                  0.17453292519943295));
        }

        NotifyChanged(BottomMidHandle.GetChangeSource(), ChangeKind.Size | kind, mode);
    }


    private void ResizeFrontFromLeft(double x, double y, bool snapAngle,
                                     ConstraintSolver solver, DragMode mode, ChangeKind kind)
    {
        // Mirror of ResizeFrontFromRight: measured from the FrontRight corner, with the sideways
        // direction added rather than subtracted.
        var dy = y - FrontRightY;
        var dx = x - FrontRightX;
        var direction = new Vector2D(dy, dx);
        direction.Subtract(Orientation);
        direction.Add(Vector2D.Sideways);

        var distance = Math.Sqrt(dx * dx + dy * dy);
        var delta = distance * direction.Cos - FrontEdge;
        FrontEdge += 2 * delta;
        FrontEdge += 2 * ConstraintSolver.Snap(solver, new[]{
                                                 new LineSegment(FrontRightPoint, FrontLeftPoint)
                                 },
                false,
                SnapMode.Default);
        if (snapAngle)
        {
            SetFrontEdgeFromAngle(0.17453292519943295 * Math.Round(SideAngle.Radians /
                                                  0.17453292519943295));
        }

        NotifyChanged(FrontLeftHandle.GetChangeSource(), ChangeKind.Size | kind, mode);
    }


    private void ResizeBackFromRight(double x, double y, bool snapAngle,
                              ConstraintSolver solver, DragMode mode, ChangeKind kind)
    {
        // Same method as the front-edge resize, applied to BackEdge from the BackLeft corner; the
        // angle snap keeps the front width and derives the back one.
        var dy = y - BackLeftY;
        var dx = x - BackLeftX;
        var direction = new Vector2D(dy, dx);
        direction.Subtract(Orientation);
        direction.Subtract(Vector2D.Sideways);

        var distance = Math.Sqrt(dx * dx + dy * dy);
        var delta = distance * direction.Cos - BackEdge;
        BackEdge += 2 * delta;
        BackEdge += 2 * ConstraintSolver.Snap(solver,
                                      new[]{
                                                  new LineSegment(BackLeftPoint, BackRightPoint)},
                                      false,
                                      SnapMode.Default);

        if (snapAngle)
        {
            SetBackEdgeFromAngle(0.17453292519943295 * Math.Round(SideAngle.Radians /
                                                  0.17453292519943295));
        }

        NotifyChanged(BackRightHandle.GetChangeSource(), ChangeKind.Size | kind, mode);
    }


    private void ResizeBackFromLeft(double x, double y, bool snapAngle,
                                  ConstraintSolver solver, DragMode mode, ChangeKind kind)
    {
        // Mirror of ResizeBackFromRight, measured from the BackRight corner.
        var dy = y - BackRightY;
        var dx = x - BackRightX;
        var direction = new Vector2D(dy, dx);
        direction.Subtract(Orientation);
        direction.Add(Vector2D.Sideways);

        var distance = Math.Sqrt(dx * dx + dy * dy);
        var delta = distance * direction.Cos - BackEdge;
        BackEdge += 2 * delta;
        BackEdge +=
                                2 * ConstraintSolver.Snap(solver,
                                                      new[]{
                                                new LineSegment(BackRightPoint, BackLeftPoint)},
                                                      false,
                                                      SnapMode.Default);
        if (snapAngle)
        {
            SetBackEdgeFromAngle(0.17453292519943295 * Math.Round(SideAngle.Radians /
                                                  0.17453292519943295));
        }

        NotifyChanged(BackLeftHandle.GetChangeSource(), ChangeKind.Size | kind, mode);
    }


    private void ResizeFromRightSide(double x, double y, bool proportional,
                           ConstraintSolver solver, DragMode mode, ChangeKind kind)
    {
        // Keeps the left side's midpoint fixed while the right side follows the pointer by
        // changing both widths through EdgeAverage.
        var anchor = LeftSideCenter;
        var dy = y - LeftSideCenterY;
        var dx = x - LeftSideCenterX;
        var direction = new Vector2D(dy, dx);
        direction.Subtract(Orientation);
        direction.Subtract(Vector2D.Sideways);

        // The pointer must lie on the far side of the anchor (within ±90 degrees of outward);
        // otherwise nothing changes, though a notification is still sent.
        if (direction.Angle > -90
            && direction.Angle < 90)
        {
            var distance = Math.Sqrt(dx * dx + dy * dy);
            // The projected distance becomes the mean width, which moves the left side, so the
            // anchor is put back right after.
            EdgeAverage = distance * direction.Cos;
            LeftSideCenter = anchor;

            EdgeAverage = EdgeAverage + ConstraintSolver.Snap(solver,
                new[]{
                                           new LineSegment(FrontLeftPoint, FrontRightPoint),
                                           new LineSegment(BackLeftPoint, BackRightPoint)
                },
                false,
                SnapMode.Default);
            if (proportional)
            {
                // The depth scales by the ratio of the new mean width to the drag-start mean.
                // Example: saved depth 10, saved edges 4 and 8 (mean 6), new mean 9 gives depth
                // 15.
                Depth = SavedDepth
                                  * 2
                                  * EdgeAverage
                                  / (SavedBackEdge + SavedFrontEdge);
            }
            else
            {
                Depth = SavedDepth;
            }

            // Restored again because the snap changed EdgeAverage after the first restore.
            LeftSideCenter = anchor;
        }

        NotifyChanged(RightSideHandle.GetChangeSource(), ChangeKind.Size | kind, mode);
    }


    private void ResizeFromLeftSide(double x, double y, bool proportional,
                                  ConstraintSolver solver, DragMode mode, ChangeKind kind)
    {
        // Mirror of ResizeFromRightSide, anchored on the right side's midpoint.
        var anchor = RightSideCenter;
        var dy = y - RightSideCenterY;
        var dx = x - RightSideCenterX;
        var direction = new Vector2D(dy, dx);
        direction.Subtract(Orientation);
        direction.Add(Vector2D.Sideways);

        if (direction.Angle > -90
            && direction.Angle < 90)
        {
            var distance = Math.Sqrt(dx * dx + dy * dy);
            EdgeAverage = distance * direction.Cos;
            RightSideCenter = anchor;
            EdgeAverage = EdgeAverage + ConstraintSolver.Snap(solver,
                                            new[]{
                      new LineSegment(FrontRightPoint, FrontLeftPoint),
                      new LineSegment(BackRightPoint, BackLeftPoint)},
                                            false,
                                            SnapMode.Default);
            if (proportional)
            {
                Depth = SavedDepth
                                  * 2
                                  * EdgeAverage
                                  / (SavedBackEdge + SavedFrontEdge);
            }
            else
            {
                Depth
                    = SavedDepth;
            }

            RightSideCenter = anchor;
        }

        NotifyChanged(LeftSideHandle.GetChangeSource(), ChangeKind.Size | kind, mode);
    }


    private void ResizeDepthKeepingRear(double x, double y, bool proportional,
                                     ConstraintSolver solver, DragMode mode, ChangeKind kind)
    {
        // Keeps the rear point fixed while the forward end follows the pointer.
        var anchor = RearPoint;
        var dy = y - RearY;
        var dx = x - RearX;
        var direction = new Vector2D(dy, dx);
        direction.Subtract(Orientation);

        var distance = Math.Sqrt(dx * dx + dy * dy);
        // Depth is the pointer's projection onto Orientation from the rear point, then clamped to
        // 0.5. Because Depth grows about the centre, the rear point moves and must be restored.
        Depth = distance * direction.Cos;
        RearPoint = anchor;

        Depth = Depth + ConstraintSolver.Snap(solver,
                                            new[]{
                                                          BackEdgeLine
                },
                                            SnapMode.Default);

        if (proportional)
        {
            // Proportional mode scales both widths by the depth ratio to the drag start. Example:
            // saved depth 10, edges 4 and 8, new depth 15 gives 6 and 12. Otherwise both widths
            // are reset to their drag-start values.
            BackEdge = SavedBackEdge * Extent / SavedDepth;
            FrontEdge = SavedFrontEdge * Extent / SavedDepth;
        }
        else
        {
            BackEdge = SavedBackEdge;
            FrontEdge = SavedFrontEdge;
        }
        // Restored once more because the snap changed Depth after the first restore.
        RearPoint = anchor;

        NotifyChanged(FrontRightHandle.GetChangeSource(), ChangeKind.Size | kind, mode);
    }


    private void ResizeDepthKeepingFront(double x, double y, bool proportional,
                                      ConstraintSolver solver, DragMode mode, ChangeKind kind)
    {
        // Keeps the forward point fixed while the rear end follows the pointer.
        var anchor = ForwardPoint;
        var dy = y - ForwardCenterY;
        var dx = x - ForwardCenterX;
        // The pointer offset is negated so the projection measures distance behind the forward
        // point, against Orientation.
        var direction = new Vector2D(-dy, -dx);
        direction.Subtract(Orientation);

        var distance = Math.Sqrt(dx * dx + dy * dy);
        Depth = distance * direction.Cos;
        ForwardPoint = anchor;

        Depth = Depth + ConstraintSolver.Snap(solver, new[]{
                                                   FrontEdgeLine},
                                                SnapMode.Default);
        if (proportional)
        {
            BackEdge = SavedBackEdge * Extent / SavedDepth;
            FrontEdge = SavedFrontEdge * Extent / SavedDepth;
        }
        else
        {
            BackEdge = SavedBackEdge;
            FrontEdge = SavedFrontEdge;
        }

        ForwardPoint = anchor;

        NotifyChanged(RearHandle.GetChangeSource(), ChangeKind.Size | kind, mode);
    }


    private void MoveCenter(double x, double y, bool constrain,
                                    ConstraintSolver solver, DragMode mode, ChangeKind kind)
    {
        // Places the centre at the pointer, then lets the solver snap Position using the corners
        // and edges.
        OriginX = x;
        OriginY = y;
        Position = ConstraintSolver.Snap(Position, solver,
                            Corners, EdgeLines,

            SnapMode.Default);

        if (constrain)
        {
            // Rounds the movement angle from the drag-start origin to eighths of a turn; even
            // counts are axis directions, odd ones diagonals. Example: an offset of (5, 3) is
            // about 31 degrees, 0.69 eighths, rounding to 1, so diagonal; (5, 1) rounds to 0, so
            // axis.
            var isAxis = Math.Round(Math.Atan2
                        (OriginY - SavedOriginY, OriginX - SavedOriginX)
                         / (Math.PI / 4)) % 2 == 0;
            if (!isAxis)
            {

                // Along a diagonal, both offsets take the larger magnitude with their own signs,
                // so (5, 3) becomes (5, 5).
                Y = SavedOriginY + Math.Sign(OriginY - SavedOriginY) * Math.Max(Math.Abs(OriginY - SavedOriginY),
                         Math.Abs(OriginX - SavedOriginX));
                X = SavedOriginX + Math.Sign(OriginX - SavedOriginX) * Math.Max(Math.Abs(OriginY - SavedOriginY),
                         Math.Abs(OriginX - SavedOriginX));
            }
            else if (Math.Abs(OriginX - SavedOriginX)
                > Math.Abs(OriginY - SavedOriginY))
            {
                // On an axis, the smaller component is dropped; (5, 1) keeps only the horizontal
                // move.
                OriginY = SavedOriginY;
            }
            else
            {
                OriginX = SavedOriginX;
            }
        }


        // The constraint runs after the snap, so it can override a snapped position.
        NotifyChanged(CenterHandle.GetChangeSource(), ChangeKind.Move | kind, mode);
    }

    /// <summary>
    /// Finishes a handle drag and resets the values saved at its start.
    /// </summary>
    protected override void OnHandleDragCompleted(object handle, double x,
                                     double y, bool modifier, ConstraintSolver solver)
    {
        // The final move must run before the reset, because the resize routines still read the
        // Saved* values during it.
        OnHandleMoved(handle, x, y, modifier,
                    solver, DragMode.Completed);

        SavedDepth = double.NaN;
        SavedBackEdge = double.NaN;
        SavedFrontEdge = double.NaN;
        SavedOriginX = double.NaN;
        SavedOriginY = double.NaN;
        SavedOrientation = new Vector2D();
    }

    protected double GetEdgeHeightAt(EdgeAnchor anchor)
    {
        // Linear interpolation between the front width at distance 0 and the back width at
        // distance Depth. Example: front 4, back 10, depth 6, near distance 3 gives 7.
        return FrontEdge + anchor.NearDistance
                            / Depth
                            * (BackEdge - FrontEdge);

    }

    protected double GetEdgeHeightAtFar(EdgeAnchor anchor)
    {
        return FrontEdge + anchor.FarDistance
                            / Depth
                            * (BackEdge - FrontEdge);

    }


    internal override List<ControlHandle> GetAllHandles()
    {
        // The shape's handles are appended after the base ones, in a fixed order.
        var handles = base.GetAllHandles();
        handles.Add(CenterHandle);
        handles.Add(RearHandle);
        handles.Add(FrontRightHandle);
        handles.Add(LeftSideHandle);
        handles.Add(RightSideHandle);
        handles.Add(FrontLeftHandle);
        handles.Add(BottomMidHandle);
        handles.Add(BackLeftHandle);
        handles.Add(BackRightHandle);
        handles.Add(RotationHandle);
        return handles;

    }

    private PointF GetDepthAnchor(PointF start,
                                 PointF end)
    {
        // Chooses the end pinned at start.X in SetFromPoints: the rear point for a rightward drag,
        // otherwise the forward point.
        return end.X > start.X ? RearPoint : ForwardPoint;
    }


    private PointF GetEdgeAnchor(PointF start,
                                     PointF end)
    {
        // The quadrant mapping must match SetEdgeAnchor and the width branches of SetFromPoints,
        // so that the recorded corner is the one restored.
        if (end.Y > start.Y
            && end.X > start.X)
        {
            return BackLeftPoint;
        }

        if (end.Y > start.Y
            && end.X <= start.X)
        {
            return FrontLeftPoint;
        }

        if (end.X > start.X)
        {
            return BackRightPoint;
        }
        else
        {
            return FrontRightPoint;
        }
    }


    private void SetDepthAnchor(PointF start, PointF end,
                                      PointF anchor)
    {
        // Writing the point translates the whole shape, so the chosen end returns to its recorded
        // place.
        if (end.X > start.X)
        {
            RearPoint = anchor;
        }
        else
        {
            ForwardPoint = anchor;
        }
    }


    private void SetEdgeAnchor(PointF start, PointF end,
                                      PointF anchor)
    {
        // Same quadrant tests as GetEdgeAnchor, in the same order.
        if (end.Y > start.Y
            && end.X > start.X)
        {
            BackLeftPoint = anchor;
        }
        else if (end.Y > start.Y
            && end.X <= start.X)
        {
            FrontLeftPoint = anchor;
        }
        else if (end.X > start.X)
        {
            BackRightPoint = anchor;
        }
        else
        {
            FrontRightPoint = anchor;
        }
    }

    /// <summary>
    /// Calculates the width of the trapezoid at a given depth.
    /// </summary>
    /// <param name="depth">The depth at which the width is calculated.</param>
    /// <returns>
    /// The width at the given depth.
    /// </returns>
    private double GetWidthAtDepth(double depth)
    {
        // Weighted mean of the two widths: depth 0 gives FrontEdge and depth Depth gives BackEdge.
        // Example: front 4, back 10, Depth 6, depth 3 gives (12 + 30) / 6 = 7.
        return (FrontEdge * (Depth - depth)
                        + BackEdge * depth)
                            / Depth;
    }


}
