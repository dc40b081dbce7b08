/*
 * Models a trapezoid with two parallel ends, FrontEdge and BackEdge, that stand perpendicular to a
 * base side running Depth along the rotation axis. The fourth side joins their far points, Corner
 * and Tip, and slopes when the two ends differ. Mirrored decides whether the base lies on the left
 * or the right, and most of the corner, origin and side getters use it to pick base points or
 * sloped points. The setters for named points move the whole shape by adding the difference to its
 * position instead of resizing it. SetFromPoints builds the shape from a drag rectangle with
 * snapping, OnHandleMoved resizes the two ends from handle drags, and CreateSections outlines the
 * strip between two anchor positions as two triangles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

internal class RightTrapezoid : Trapezoid
{
    public RightTrapezoid()
        : base()
    {

    }

    /// <summary>
    /// Arguments are taken by position, not by their names: the first two become PositionX and
    /// PositionY, the third Depth, the fourth FrontEdge, the fifth BackEdge, the sixth Mirrored and
    /// the last Rotation; Clone passes its values in that same order.
    /// </summary>
    public RightTrapezoid(double Width,
                          double Depth,
                          double LongSide,
                          double ShortSide,
                          double IPU1,
                          bool iAngleClockwise,
                          Vector2D iAngleNormal)
        : this()
    {
        Rotation = iAngleNormal;
        this.Depth = LongSide;
        FrontEdge = ShortSide;
        BackEdge = IPU1;
        Mirrored = iAngleClockwise;
        PositionX = Width;
        PositionY = Depth;
    }

    /// <summary>
    /// True when the base lies on the left. The setter reads Position before flipping Mirrored and
    /// writes it back afterwards, so the shape keeps its Position even though the corner getters
    /// switch sides.
    /// </summary>
    public bool RightAngleLeft
    {
        get
        {
            return Mirrored;
        }
        set
        {
            PointF n = Position;
            Mirrored = value;
            Position = n;
        }
    }

    /// <summary>
    /// The origin is the left or right reference point, chosen by Mirrored, pushed perpendicular to
    /// the axis by GetInset toward the sloped side; the sign of FrontEdge reverses the push for a
    /// negative edge. Example with Rotation 0, not mirrored, FrontEdge 4 and BackEdge 8:
    /// DirectionSign is -1 and the inset is 3, so OriginY is RightReferenceY minus 3 and OriginX is
    /// unchanged.
    /// </summary>
    protected override double OriginX
    {
        get
        {
            return (Mirrored ? LeftReferenceX : RightReferenceX) - DirectionSign * Rotation.Sin * Math.Sign(FrontEdge) * GetInset();
        }
    }

    protected override double OriginY
    {
        get
        {
            return (Mirrored ? LeftReferenceY : RightReferenceY) + DirectionSign * Rotation.Cos * Math.Sign(FrontEdge) * GetInset();
        }
    }

    /// <summary>
    /// The same inset shift as the origin is applied to the front corner on the base side, so the
    /// rear point sits inside the shape by GetInset rather than on the base line.
    /// </summary>
    public override double RearX
    {
        get
        {
            return (Mirrored ? FrontLeftX : FrontRightX) - DirectionSign * Rotation.Sin * Math.Sign(FrontEdge) * GetInset();
        }
    }

    public override double RearY
    {
        get
        {
            return (Mirrored ? FrontLeftY : FrontRightY) + DirectionSign * Rotation.Cos * Math.Sign(FrontEdge) * GetInset();
        }
    }

    /// <summary>
    /// The forward centre uses the back corner on the base side, with the same inset shift.
    /// </summary>
    public override double ForwardCenterX
    {
        get
        {
            return (Mirrored ? BackLeftX : BackRightX) - DirectionSign * Rotation.Sin * Math.Sign(FrontEdge) * GetInset();
        }
    }

    public override double ForwardCenterY
    {
        get
        {
            return (Mirrored ? BackLeftY : BackRightY) + DirectionSign * Rotation.Cos * Math.Sign(FrontEdge) * GetInset();
        }
    }

    /// <summary>
    /// The base-side front point comes from the base class's RearX, bypassing this class's inset
    /// override. The setter shifts PositionX by the difference between the new and current value,
    /// and the other base, corner and tip setters work the same way.
    /// </summary>
    public double FrontBaseX
    {
        get
        {
            return base.RearX;
        }
        set
        {
            var a = value - FrontBaseX;
            PositionX = PositionX + a;
        }
    }

    public double FrontBaseY
    {
        get
        {
            return base.RearY;
        }
        set
        {
            var a = value - FrontBaseY;
            PositionY = PositionY + a;
        }
    }

    public double BackBaseX
    {
        get
        {
            return base.ForwardCenterX;
        }
        set
        {
            var a = value - BackBaseX;
            PositionX = PositionX + a;
        }
    }

    public double BackBaseY
    {
        get
        {
            return base.ForwardCenterY;
        }
        set
        {
            var a = value - BackBaseY;
            PositionY = PositionY + a;
        }
    }

    /// <summary>
    /// Corner is the far end of the front edge: the front base point moved FrontEdge along the
    /// perpendicular (-sin, cos), with DirectionSign turning it away from the base. With Rotation 0
    /// and not mirrored, CornerY is FrontBaseY minus FrontEdge.
    /// </summary>
    public double CornerX
    {
        get
        {
            return FrontBaseX - DirectionSign * Rotation.Sin * FrontEdge;
        }
        set
        {
            var a = value - CornerX;
            PositionX = PositionX + a;
        }
    }

    public double CornerY
    {
        get
        {
            return FrontBaseY + DirectionSign * Rotation.Cos * FrontEdge;
        }
        set
        {
            var a = value - CornerY;
            PositionY = PositionY + a;
        }
    }

    /// <summary>
    /// Tip is the far end of the back edge, built like Corner from the back base point and
    /// BackEdge.
    /// </summary>
    public double TipX
    {
        get
        {
            return BackBaseX - DirectionSign * Rotation.Sin * BackEdge;
        }
        set
        {
            var a = value - TipX;
            PositionX = PositionX + a;
        }
    }

    public double TipY
    {
        get
        {
            return BackBaseY + DirectionSign * Rotation.Cos * BackEdge;
        }
        set
        {
            var a = value - TipY;
            PositionY = PositionY + a;
        }
    }

    /// <summary>
    /// When Mirrored, the base lies on the left, so the left corner properties read and write the
    /// base points and the right ones use Corner and Tip; when not mirrored, the roles swap.
    /// </summary>
    public override double FrontLeftX
    {
        get
        {
            return Mirrored ? FrontBaseX : CornerX;
        }
        set
        {
            if (Mirrored)
            {
                FrontBaseX = value;
            }
            else
            {
                CornerX = value;
            }
        }
    }

    public override double FrontLeftY
    {
        get
        {
            return Mirrored ? FrontBaseY : CornerY;
        }
        set
        {
            if (Mirrored)
            {
                FrontBaseY = value;
            }
            else
            {
                CornerY = value;
            }
        }
    }

    public override double BackLeftX
    {
        get
        {
            return Mirrored ? BackBaseX : TipX;
        }
        set
        {
            if (Mirrored)
            {
                BackBaseX = value;
            }
            else
            {
                TipX = value;
            }
        }
    }

    public override double BackLeftY
    {
        get
        {
            return Mirrored ? BackBaseY : TipY;
        }
        set
        {
            if (Mirrored)
            {
                BackBaseY = value;
            }
            else
            {
                TipY = value;
            }
        }
    }

    /// <summary>
    /// Mirror image of the left corner properties: the base points are used here when Mirrored is
    /// false.
    /// </summary>
    public override double FrontRightX
    {
        get
        {
            return !Mirrored ? FrontBaseX : CornerX;
        }
        set
        {
            if (!Mirrored)
            {
                FrontBaseX = value;
            }
            else
            {
                CornerX = value;
            }
        }
    }

    public override double FrontRightY
    {
        get
        {
            return !Mirrored ? FrontBaseY : CornerY;
        }
        set
        {
            if (!Mirrored)
            {
                FrontBaseY = value;
            }
            else
            {
                CornerY = value;
            }
        }
    }

    public override double BackRightX
    {
        get
        {
            return !Mirrored ? BackBaseX : TipX;
        }
        set
        {
            if (!Mirrored)
            {
                BackBaseX = value;
            }
            else
            {
                TipX = value;
            }
        }
    }

    public override double BackRightY
    {
        get
        {
            return !Mirrored ? BackBaseY : TipY;
        }
        set
        {
            if (!Mirrored)
            {
                BackBaseY = value;
            }
            else
            {
                TipY = value;
            }
        }
    }

    /// <summary>
    /// Extent is the length along the axis, Depth, whatever the edge heights are.
    /// </summary>
    public override double Extent
    {
        get
        {
            return Depth;
        }
    }

    /// <summary>
    /// This is +1 when mirrored and -1 otherwise. It multiplies every perpendicular offset, so
    /// Corner, Tip and the inset land on the side away from the base.
    /// </summary>
    private int DirectionSign
    {
        get
        {
            return Mirrored ? 1 : -1;
        }
    }

    /// <summary>
    /// LeftFactor and RightFactor are 0/1 masks. The side getters use them to add the edge height
    /// only on the sloped side, so on the base side they return the bare anchor point.
    /// </summary>
    private int LeftFactor
    {
        get
        {
            return Mirrored ? 1 : 0;
        }
    }

    private int RightFactor
    {
        get
        {
            return Mirrored ? 0 : 1;
        }
    }

    /// <summary>
    /// The mid handle on the base side has no edge to size, so UpdateHandles hides it and shows the
    /// one on the sloped side; the back handles are chosen the same way.
    /// </summary>
    private ControlHandle InactiveFrontHandle
    {
        get
        {
            return Mirrored ? TopMidHandle : BottomMidHandle;
        }
    }

    private ControlHandle InactiveBackHandle
    {
        get
        {
            return Mirrored ? BackLeftHandle : BackRightHandle;
        }
    }

    private ControlHandle FrontEdgeHandle
    {
        get
        {
            return Mirrored ? BottomMidHandle : TopMidHandle;
        }
    }

    private ControlHandle BackEdgeHandle
    {
        get
        {
            return Mirrored ? BackRightHandle : BackLeftHandle;
        }
    }

    /// <summary>
    /// Keeps FrontEdge and Depth and sets BackEdge so that the sloped side leans at the given angle
    /// from the base. Example: FrontEdge 4, Depth 10 and angle pi/4 give BackEdge 14, while angle 0
    /// gives equal edges.
    /// </summary>
    public override void SetBackEdgeFromAngle(double angle)
    {
        BackEdge = FrontEdge + Depth * Math.Tan(angle);
    }

    /// <summary>
    /// This is the inverse of SetBackEdgeFromAngle and keeps BackEdge and Depth fixed. BackEdge 14,
    /// Depth 10 and angle pi/4 give FrontEdge 4 again.
    /// </summary>
    public override void SetFrontEdgeFromAngle(double angle)
    {
        FrontEdge = BackEdge - Depth * Math.Tan(angle);
    }

    public override string GetShapeName()
    {
        return "Right Trapezoid";
    }

    /// <summary>
    /// The clone gets the same position, depth, edges, side and normalized rotation, and the
    /// appearance is then copied onto it.
    /// </summary>
    public override object Clone()
    {
        var rval = new RightTrapezoid(PositionX, PositionY, Depth, FrontEdge, BackEdge, RightAngleLeft, Rotation.Normalize());
        Appearance.CopyTo(rval);

        return rval;
    }

    /// <summary>
    /// The origin is saved before the half-turn and the mirror toggle and restored after them, so
    /// the shape turns over about that point. A single layout change is raised at the end.
    /// </summary>
    public override void FlipSideRotated()
    {
        double t1 = OriginX, t2 = OriginY;
        Rotation.Subtract(Vector2D.HalfTurn);
        Rotation.Normalize();
        Mirrored = !Mirrored;

        OriginX = t1;
        OriginY = t2;

        NotifyChanged(null, ChangeKind.Layout, DragMode.None);
    }

    /// <summary>
    /// Works like FlipSideRotated without the half-turn: only the base side switches, and the
    /// origin is held fixed.
    /// </summary>
    public override void FlipSideInPlace()
    {
        double t1 = OriginX, t2 = OriginY;
        Rotation.Normalize();
        Mirrored = !Mirrored;

        OriginX = t1;
        OriginY = t2;

        NotifyChanged(null, ChangeKind.Layout, DragMode.None);
    }

    /// <summary>
    /// Builds an axis-aligned shape from a drag running from start to end. Depth is the horizontal
    /// span, the vertical span becomes the edge at the end the pointer reached, and the other edge
    /// is half of it (A1). Example: a drag from (0,0) to (100,40) gives Depth 100, BackEdge 40 and
    /// FrontEdge 20, with Mirrored true because end.Y is larger.
    /// </summary>
    public override void SetFromPoints(PointF start, PointF end, ConstraintSolver solver, bool constrain)
    {
        Rotation = new Vector2D(0);

        Depth = Math.Abs(end.X - start.X);
        var height = Math.Abs(end.Y - start.Y);

        var A1 = 2.0;

        Mirrored = end.Y > start.Y;

        // Dragging right anchors the front base at start.X. Dragging left or straight down anchors
        // the back base there instead.
        if (end.X > start.X)
        {
            FrontBaseX = start.X;
            BackEdge = height;
        }
        else
        {
            BackBaseX = start.X;
            FrontEdge = height;
        }

        FrontBaseY = start.Y;

        // The base X is saved before Depth is snapped and restored afterwards, so lengthening
        // Depth keeps the anchored end at start.X.
        var line = GetBaseX(start, end);

        if (end.X > start.X)
        {
            Depth += ConstraintSolver.SnapDistance(solver, new LineSegment[] { BackRightLine }, SnapMode.Default);
        }
        else
        {
            Depth += ConstraintSolver.SnapDistance(solver, new LineSegment[] { FrontRightLine }, SnapMode.Default);
        }

        SetBaseX(start, end, line);

        // The corner under the pointer is saved before the edge snap and restored afterwards, so
        // the snap changes the size without moving that corner.
        var corner = GetDragCorner(start, end);

        // In each quadrant, the shorter edge is first set to half the longer one so the snapped
        // line is in place. EdgeAverage is then snapped against the far edge line, and the shorter
        // edge is set to half again so the 2:1 ratio holds after the snap.
        if (end.Y > start.Y && end.X > start.X)
        {
            FrontEdge = BackEdge / A1;
            EdgeAverage += ConstraintSolver.SnapDistance(solver, new LineSegment[] { new LineSegment(BackLeftPoint, BackRightPoint) }, false, SnapMode.Default);
            FrontEdge = BackEdge / A1;
        }
        else if (end.Y > start.Y && end.X <= start.X)
        {
            BackEdge = FrontEdge / A1;
            EdgeAverage += ConstraintSolver.SnapDistance(solver, new LineSegment[] { new LineSegment(FrontLeftPoint, FrontRightPoint) }, false, SnapMode.Default);
            BackEdge = FrontEdge / A1;
        }
        else if (end.X > start.X)
        {
            FrontEdge = BackEdge / A1;
            EdgeAverage += ConstraintSolver.SnapDistance(solver, new LineSegment[] { new LineSegment(BackRightPoint, BackLeftPoint) }, false, SnapMode.Default);
            FrontEdge = BackEdge / A1;
        }
        else
        {
            BackEdge = FrontEdge / A1;
            EdgeAverage += ConstraintSolver.SnapDistance(solver, new LineSegment[] { new LineSegment(FrontRightPoint, FrontLeftPoint) }, false, SnapMode.Default);
            BackEdge = FrontEdge / A1;
        }

        SetDragCorner(start, end, corner);

        // With constrain, a shape longer than both edges gets its tall edge raised to Depth and
        // its short edge set to half of that, keeping the drag corner; otherwise Depth grows to
        // the taller edge, keeping the base X. Ignoring snaps, a drag from (0,0) to (100,40) ends
        // with BackEdge 100 and FrontEdge 50. A drag from (0,0) to (30,60) has Depth 30, which is
        // not above FrontEdge 30, so Depth becomes 60.
        if (constrain)
        {
            if (Depth > FrontEdge && Depth > BackEdge)
            {
                var c = GetDragCorner(start, end);
                if (end.X > start.X)
                {
                    BackEdge = Depth;
                    FrontEdge = BackEdge / A1;
                }
                else
                {
                    FrontEdge = Depth;
                    BackEdge = FrontEdge / A1;
                }
                SetDragCorner(start, end, c);
            }
            else
            {
                var a = GetBaseX(start, end);
                Depth = Math.Max(BackEdge, FrontEdge);
                SetBaseX(start, end, a);
            }
        }
    }

    /// <summary>
    /// RightAngleLeft is stored under the same prefix, after the base dimensions.
    /// </summary>
    public override void WriteDimensions(IPropertySink sink, string prefix)
    {
        base.WriteDimensions(sink, prefix);

        PropertyHelper.Sync(sink, prefix, "RightAngleLeft", RightAngleLeft);
    }

    /// <summary>
    /// The flag is read first, the reverse of the write order, so Mirrored is set before the base
    /// reads its dimensions.
    /// </summary>
    protected override void ReadDimensions(IPropertySink sink, string prefix)
    {
        RightAngleLeft = PropertyHelper.Sync(sink, prefix, "RightAngleLeft", RightAngleLeft);

        base.ReadDimensions(sink, prefix);
    }

    /// <summary>
    /// These four methods bypass this class's anchor overrides and return the base class's anchor
    /// points; the side getters below build on them.
    /// </summary>
    public double GetXOffsetA(EdgeAnchor anchor)
    {
        return base.GetAnchorX(anchor);
    }

    public double GetYOffsetA(EdgeAnchor anchor)
    {
        return base.GetAnchorY(anchor);
    }

    public double GetXOffsetB(EdgeAnchor anchor)
    {
        return base.GetFarAnchorX(anchor);
    }

    public double GetYOffsetB(EdgeAnchor anchor)
    {
        return base.GetFarAnchorY(anchor);
    }

    /// <summary>
    /// Each side point starts at the base anchor point and is moved by the edge height at that
    /// anchor only on the sloped side (factor 1). The move is along (sin, -cos) on the right and
    /// (-sin, cos) on the left.
    /// </summary>
    public override double GetRightSideX(EdgeAnchor anchor)
    {
        return GetXOffsetA(anchor) + RightFactor * Rotation.Sin * GetEdgeHeightAt(anchor);
    }

    public override double GetRightSideY(EdgeAnchor anchor)
    {
        return GetYOffsetA(anchor) - RightFactor * Rotation.Cos * GetEdgeHeightAt(anchor);
    }

    public override double GetLeftSideX(EdgeAnchor anchor)
    {
        return GetXOffsetA(anchor) - LeftFactor * Rotation.Sin * GetEdgeHeightAt(anchor);
    }

    public override double GetLeftSideY(EdgeAnchor anchor)
    {
        return GetYOffsetA(anchor) + LeftFactor * Rotation.Cos * GetEdgeHeightAt(anchor);
    }

    /// <summary>
    /// The far variants do the same at the anchor's end, using the edge height there.
    /// </summary>
    public override double GetFarRightX(EdgeAnchor anchor)
    {
        return GetXOffsetB(anchor) + RightFactor * Rotation.Sin * GetEdgeHeightAtFar(anchor);
    }

    public override double GetFarRightY(EdgeAnchor anchor)
    {
        return GetYOffsetB(anchor) - RightFactor * Rotation.Cos * GetEdgeHeightAtFar(anchor);
    }

    public override double GetFarLeftX(EdgeAnchor anchor)
    {
        return GetXOffsetB(anchor) - LeftFactor * Rotation.Sin * GetEdgeHeightAtFar(anchor);
    }

    public override double GetFarLeftY(EdgeAnchor anchor)
    {
        return GetYOffsetB(anchor) + LeftFactor * Rotation.Cos * GetEdgeHeightAtFar(anchor);
    }

    /// <summary>
    /// Places an anchor position along the axis, measured from the end that lies Depth/2 behind
    /// Position. Example with PositionX 50, Rotation 0 and Depth 100: Start 0 gives X 0, and Start
    /// 100 gives X 100.
    /// </summary>
    public override double GetAnchorX(EdgeAnchor anchor)
    {
        return PositionX - Rotation.Cos * (Depth / 2 - anchor.Start);
    }

    public override double GetAnchorY(EdgeAnchor anchor)
    {
        return PositionY - Rotation.Sin * (Depth / 2 - anchor.Start);
    }

    /// <summary>
    /// Uses the same formula with anchor.End to get the far point.
    /// </summary>
    public override double GetFarAnchorX(EdgeAnchor anchor)
    {
        return PositionX - Rotation.Cos * (Depth / 2 - anchor.End);
    }

    public override double GetFarAnchorY(EdgeAnchor anchor)
    {
        return PositionY - Rotation.Sin * (Depth / 2 - anchor.End);
    }

    /// <summary>
    /// Outlines the strip between anchor.Start and anchor.End. Each position gets a lower and an
    /// upper point with negated offsets. The first segment takes points 1 to 3 (start upper, end
    /// lower, end upper) and the second takes points 0 to 2 (start lower, start upper, end lower),
    /// giving two triangles that share the start-upper to end-lower diagonal.
    /// </summary>
    public override ICollection<OutlineSegment> CreateSections(EdgeAnchor anchor)
    {
        List<Edge> points = new List<Edge>();

        points.Add(new Edge(anchor.Start, -GetLowerOffset(anchor.Start), anchor.StartLevel));
        points.Add(new Edge(anchor.Start, -GetUpperOffset(anchor.Start), anchor.StartLevel));
        points.Add(new Edge(anchor.End, -GetLowerOffset(anchor.End), anchor.EndLevel));
        points.Add(new Edge(anchor.End, -GetUpperOffset(anchor.End), anchor.EndLevel));

        List<OutlineSegment> lines = new List<OutlineSegment>();

        lines.Add(new OutlineSegment(points.Skip(1).Take(3)));
        lines.Add(new OutlineSegment(points.Take(3)));

        return lines;
    }

    /// <summary>
    /// After the base has set up the handles, the mid and back handles on the base side are hidden
    /// and their sloped-side partners are shown. Corners is then moved to the middle of the front
    /// end, and FrontRightHandle to the middle of the back end.
    /// </summary>
    protected override void UpdateHandles()
    {
        base.UpdateHandles();

        InactiveFrontHandle.Visible = false;
        FrontEdgeHandle.Visible = true;
        InactiveBackHandle.Visible = false;
        BackEdgeHandle.Visible = true;

        Corners.X = (FrontLeftX + FrontRightX) / 2;
        Corners.Y = (FrontLeftY + FrontRightY) / 2;
        FrontRightHandle.X = (BackLeftX + BackRightX) / 2;
        FrontRightHandle.Y = (BackLeftY + BackRightY) / 2;
    }

    /// <summary>
    /// Moves during a drag carry the Intermediate flag, while the finished move adds no extra flag.
    /// </summary>
    protected override void OnHandleMoved(object handle, double x, double y, bool snap, ConstraintSolver solver, DragMode dragMode)
    {
        var changeFlag = dragMode == DragMode.Finished ? ChangeKind.None : ChangeKind.Intermediate;

        // NaN marks a value that has not been saved yet, so each value is captured on the first
        // move of a drag and later moves keep the pre-drag value. The snapshot is taken only once
        // in the same way.
        if (double.IsNaN(SavedExtent)) SavedExtent = Extent;
        if (double.IsNaN(SavedBackEdge)) SavedBackEdge = BackEdge;
        if (double.IsNaN(SavedFrontEdge)) SavedFrontEdge = FrontEdge;
        if (double.IsNaN(SavedOriginX)) SavedOriginX = OriginX;
        if (double.IsNaN(SavedOriginY)) SavedOriginY = OriginY;

        if (DragSnapshot == null)
            DragSnapshot = Owner.CreateSnapshot(this);

        if (FrontRightHandle.IsActive)
            Corners.Direction = new Vector2D(Rotation.Degrees + 180);

        // The pointer's offset from the front base point is turned into the rotation's frame and
        // shifted a quarter turn by side. Its length times the cosine of that angle becomes
        // FrontEdge, which is the pointer's distance along the edge direction.
        if (handle == FrontEdgeHandle)
        {
            double endY = y - FrontBaseY,
                   endX = x - FrontBaseX;

            Vector2D endVector = new Vector2D(endY, endX);
            endVector.Subtract(Rotation);
            endVector.Degrees = endVector.Degrees - DirectionSign * 90;
            var temp = Math.Sqrt(endX * endX + endY * endY);

            var increment = temp * endVector.Cos - FrontEdge;
            FrontEdge = FrontEdge + increment;

            // FrontEdge is then set again from the Corners handle angle plus the angle snap of the
            // Corner-to-Tip line, signed by side, keeping BackEdge and Depth. With snap, the
            // Corners angle is instead rounded to the nearest whole multiple of the fixed step.
            Vector2D ncm = ConstraintSolver.SnapAngle(solver, new LineSegment[] { new LineSegment(new PointF((float)CornerX, (float)CornerY), new PointF((float)TipX, (float)TipY)) }, SnapMode.Default);
            ncm.Scale(DirectionSign);
            SetFrontEdgeFromAngle(Corners.Radians + ncm.Radians);
            if (snap)
                SetFrontEdgeFromAngle(0.08726646259971647 * Math.Round(Corners.Radians / 0.08726646259971647));
            NotifyChanged(FrontEdgeHandle.GetIdentifier(), ChangeKind.Dimensions | changeFlag, dragMode);
        }
        else if (handle == BackEdgeHandle)
        {
            double endY = y - BackBaseY,
                   endX = x - BackBaseX;

            Vector2D endVector = new Vector2D(endY, endX);
            endVector.Subtract(Rotation);
            endVector.Degrees = endVector.Degrees - DirectionSign * 90;
            var temp = Math.Sqrt(endX * endX + endY * endY);

            var increment = temp * endVector.Cos - BackEdge;
            BackEdge = BackEdge + increment;

            Vector2D ncm = ConstraintSolver.SnapAngle(solver, new LineSegment[] { new LineSegment(new PointF((float)CornerX, (float)CornerY), new PointF((float)TipX, (float)TipY)) }, SnapMode.Default);
            ncm.Scale(DirectionSign);
            SetBackEdgeFromAngle(Corners.Radians + ncm.Radians);
            if (snap)
                SetBackEdgeFromAngle(0.08726646259971647 * Math.Round(Corners.Radians / 0.08726646259971647));
            NotifyChanged(BackEdgeHandle.GetIdentifier(), ChangeKind.Dimensions | changeFlag, dragMode);
        }
        else
        {
            base.OnHandleMoved(handle, x, y, snap, solver, dragMode);
        }
    }

    /// <summary>
    /// Dragging right anchors the front base; any other drag, including a vertical one, anchors the
    /// back base. SetBaseX uses the same test, so a saved value goes back to the same end.
    /// </summary>
    private double GetBaseX(PointF point1, PointF point2)
    {
        return point2.X > point1.X ? FrontBaseX : BackBaseX;
    }

    /// <summary>
    /// Picks the corner the pointer moves from the quadrant of end relative to start, with equal X
    /// counting as leftward. SetDragCorner uses identical tests, so a point read here can be
    /// written back to the same corner.
    /// </summary>
    private PointF GetDragCorner(PointF point1, PointF point2)
    {
        if (point2.Y > point1.Y && point2.X > point1.X)
            return BackLeftPoint;
        else if (point2.Y > point1.Y && point2.X <= point1.X)
            return FrontLeftPoint;
        else if (point2.X > point1.X)
            return BackRightPoint;
        else return FrontRightPoint;
    }

    private void SetBaseX(PointF point1, PointF point2, double value)
    {
        if (point2.X > point1.X)
        {
            FrontBaseX = value;
        }
        else
        {
            BackBaseX = value;
        }
    }

    private void SetDragCorner(PointF point1, PointF point2, PointF value)
    {
        if (point2.Y > point1.Y && point2.X > point1.X)
            BackLeftPoint = value;
        else if (point2.Y > point1.Y && point2.X <= point1.X)
            FrontLeftPoint = value;
        else if (point2.X > point1.X)
            BackRightPoint = value;
        else FrontRightPoint = value;
    }


    /// <summary>
    /// How far the origin and centre points sit in from the base: a quarter of the edge sum, capped
    /// by the shorter edge. Edges 4 and 8 give min(3, 4) = 3, and edges 2 and 10 give min(3, 2) =
    /// 2.
    /// </summary>
    private double GetInset()
    {
        return Math.Min((FrontEdge + BackEdge) / 4, Math.Min(FrontEdge, BackEdge));
    }

    /// <summary>
    /// Edge height at a position, linearly interpolated from FrontEdge at 0 to BackEdge at Depth,
    /// minus the inset. With FrontEdge 4, BackEdge 8, Depth 10 and position 5, that is 6 minus 3,
    /// which is 3. A zero Depth divides by zero.
    /// </summary>
    private double GetSlopedOffset(double position)
    {
        return (FrontEdge * (Depth - position) + BackEdge * position) / Depth - GetInset();
    }

    /// <summary>
    /// The lower and upper offsets put the inset on the base side and the sloped offset on the
    /// other side, so their gap always equals the interpolated edge height; Mirrored swaps which
    /// side is which.
    /// </summary>
    private double GetLowerOffset(double position)
    {
        return Mirrored ? GetInset() : GetSlopedOffset(position);
    }

    private double GetUpperOffset(double position)
    {
        return Mirrored ? -GetSlopedOffset(position) : -GetInset();
    }
}
