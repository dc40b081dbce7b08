/*
 * Models an editable trapezoid zone from five values: a centre (X, Y), an Orientation, a Depth
 * along that orientation, a FrontEdge width at the near end and a BackEdge width at the far end.
 * Every corner, midpoint, side and outline is computed on demand from these values, so the point
 * setters only translate the shape and never reshape it. Nine drag handles and one rotation handle
 * are created once and repositioned by UpdateHandles. Their events go through OnHandleDragged,
 * which records the starting sizes and centre on the first frame of a drag and then passes the
 * frame to one move, resize or rotate routine. OnHandleDragFinished runs a final frame and then
 * clears that record. Other members turn the geometry into line clippings, cross-sections at an
 * anchor, local-frame segments and property bags.
 */
using System.Linq;

namespace Shapes
{
    /// <summary>
    /// Both edges are centred on the axis, so the outline is symmetric about its centre line and
    /// convex. The setters keep FrontEdge and BackEdge at 2 or more and Depth at 0.5 or more. The
    /// examples below use a reference shape with Orientation 0, X 10, Y 0, Depth 4, FrontEdge 2 and
    /// BackEdge 6. Its corners are NearLeft (8,-1), NearRight (8,1), FarLeft (12,-3) and FarRight
    /// (12,3).
    /// </summary>
    internal class TrapezoidZone : ShapeBase
    {
        /// <summary>
        /// Step used by the constrained corner drags to round the spread between the slanted sides
        /// to whole multiples of ten degrees.
        /// </summary>
        private const double TenDegreesInRadians = 0.17453292519943295;

        /// <summary>
        /// Backing store for FrontEdge; it is written only through the setter, which keeps it at 2
        /// or more.
        /// </summary>
        private double frontEdgeWidth;

        /// <summary>
        /// Backing store for BackEdge, kept at 2 or more by its setter in the same way.
        /// </summary>
        private double backEdgeWidth;

        public TrapezoidZone()
        {
            // NaN means "not captured yet". OnHandleDragged fills these values on the first frame
            // of a drag, and parameterless construction starts with no drag in progress. No
            // handles are created here.
            InitialDepth = double.NaN;
            InitialBackEdge = double.NaN;
            InitialFrontEdge = double.NaN;
            InitialCenterX = double.NaN;
            InitialCenterY = double.NaN;
            // A new Angle built with no arguments is what later code tests through IsUndefined to
            // tell that no rotation drag has started.
            DragStartOrientation = new s4fm.Angle();
            Initialize();
        }

        public TrapezoidZone(double x, double y, double depth, double frontEdge, double backEdge, s4fm.Angle orientation)
            : this()
        {
            // Orientation is set before the sizes, and CreateHandles runs last so the handles are
            // placed from the final geometry. The sizes pass through their clamping setters, so a
            // frontEdge of 0.5 is stored as 2.
            Orientation = orientation;
            X = x;
            Y = y;
            Depth = depth;
            FrontEdge = frontEdge;
            BackEdge = backEdge;
            CreateHandles();
        }

        /// <summary>
        /// The centre is X, Y itself. The setter shifts X by the difference, which amounts to
        /// assigning X.
        /// </summary>
        protected override double CenterX
        {
            get
            {
                return X;
            }

            set
            {
                double delta = value - CenterX;
                X += delta;
            }
        }

        protected override double CenterY
        {
            get
            {
                return Y;
            }

            set
            {
                double delta = value - CenterY;
                Y += delta;
            }
        }

        /// <summary>
        /// TopMid is the midpoint of the left slanted side (NearLeft to FarLeft), not of an end;
        /// for the reference shape it is (10,-2). Like every point setter here, assigning it moves
        /// the whole shape without changing its size.
        /// </summary>
        public double TopMidX
        {
            get
            {
                return (NearLeftX + FarLeftX) / 2.0;
            }

            set
            {
                double delta = value - TopMidX;
                X += delta;
            }
        }

        public double TopMidY
        {
            get
            {
                return (NearLeftY + FarLeftY) / 2.0;
            }

            set
            {
                double delta = value - TopMidY;
                Y += delta;
            }
        }

        /// <summary>
        /// BottomMid is the midpoint of the right slanted side, (10,2) for the reference shape.
        /// LeftMidHandle and RightMidHandle sit on these two midpoints.
        /// </summary>
        public double BottomMidX
        {
            get
            {
                return (NearRightX + FarRightX) / 2.0;
            }

            set
            {
                double delta = value - BottomMidX;
                X += delta;
            }
        }

        public double BottomMidY
        {
            get
            {
                return (NearRightY + FarRightY) / 2.0;
            }

            set
            {
                double delta = value - BottomMidY;
                Y += delta;
            }
        }

        /// <summary>
        /// The floor of 2 stops a resize drag or a snap offset from collapsing an edge or making it
        /// negative.
        /// </summary>
        public virtual double FrontEdge
        {
            get => frontEdgeWidth; set => frontEdgeWidth = System.Math.Max(2, value);
        }

        public virtual double BackEdge
        {
            get => backEdgeWidth; set => backEdgeWidth = System.Math.Max(2, value);
        }

        /// <summary>
        /// EdgeAverage is the width halfway along the axis. It also equals the distance between
        /// TopMid and BottomMid, which is what the mid-side drags rely on.
        /// </summary>
        public double EdgeAverage
        {
            get
            {
                return (FrontEdge + BackEdge) / 2.0;
            }

            set
            {
                // Both edges move by the same delta. If a clamp takes up part of the shift on one
                // edge, the other edge absorbs the difference so the average still reaches the
                // target. Example: Front 3, Back 7, target 2 gives targets 0 and 4; Front clamps
                // to 2, so Back drops by 2 to 2 and the average is 2.
                double delta = value - EdgeAverage;
                double front = FrontEdge + delta;
                double back = BackEdge + delta;
                FrontEdge = front;
                BackEdge = back;
                // FrontEdge differs from its target only when its floor of 2 applied. Otherwise
                // the else branch corrects BackEdge, and that correction is zero when neither edge
                // was clamped.
                if (System.Math.Abs(FrontEdge - front) > 0.001)
                {
                    BackEdge -= FrontEdge - front;
                }
                else
                {
                    FrontEdge -= BackEdge - back;
                }
            }
        }

        /// <summary>
        /// Width here is the axis length, not the span across the edges. Code that scales by Width,
        /// such as the base-end resizes, is scaling by Depth.
        /// </summary>
        public override double Width
        {
            get
            {
                return Depth;
            }

            set
            {
                Depth = value;
            }
        }

        /// <summary>
        /// The floor of 0.5 also keeps Depth from reaching zero in the width interpolations, which
        /// divide by it.
        /// </summary>
        public override double Depth
        {
            get => base.Depth; set => base.Depth = System.Math.Max(0.5, value);
        }

        /// <summary>
        /// Spread between the slanted sides: the direction of the right side minus the direction of
        /// the left side. For the reference shape the right side heads atan2(2,4) = 26.57° and the
        /// left side -26.57°, so the spread is 53.13°. It is 0 for a rectangle.
        /// </summary>
        public s4fm.Angle SlopeVector
        {
            get
            {
                s4fm.Angle slope = new s4fm.Angle(FarRightY - NearRightY, FarRightX - NearRightX);
                slope.Subtract(new s4fm.Angle(FarLeftY - NearLeftY, FarLeftX - NearLeftX));
                return slope;
            }
        }

        /// <summary>
        /// The near corners lie on the line through BaseLeft perpendicular to the axis. NearLeft is
        /// offset by half of FrontEdge along (sin, -cos), and NearRight by the same amount the
        /// other way. The setters only translate.
        /// </summary>
        public override double NearLeftX
        {
            get
            {
                return BaseLeftX + Orientation.Sin * FrontEdge / 2.0;
            }

            set
            {
                double delta = value - NearLeftX;
                X += delta;
            }
        }

        public override double NearLeftY
        {
            get
            {
                return BaseLeftY - Orientation.Cos * FrontEdge / 2.0;
            }

            set
            {
                double delta = value - NearLeftY;
                Y += delta;
            }
        }

        public override double NearRightX
        {
            get
            {
                return BaseLeftX - Orientation.Sin * FrontEdge / 2.0;
            }

            set
            {
                double delta = value - NearRightX;
                X += delta;
            }
        }

        public override double NearRightY
        {
            get
            {
                return BaseLeftY + Orientation.Cos * FrontEdge / 2.0;
            }

            set
            {
                double delta = value - NearRightY;
                Y += delta;
            }
        }

        /// <summary>
        /// BaseLeft is the near end of the axis, Depth/2 behind the centre along (cos, sin);
        /// BaseRight is Depth/2 ahead of it. For the reference shape they are (8,0) and (12,0).
        /// </summary>
        public override double BaseLeftX
        {
            get
            {
                return X - Orientation.Cos * Depth / 2.0;
            }

            set
            {
                double delta = value - BaseLeftX;
                X += delta;
            }
        }

        public override double BaseLeftY
        {
            get
            {
                return Y - Orientation.Sin * Depth / 2.0;
            }

            set
            {
                double delta = value - BaseLeftY;
                Y += delta;
            }
        }

        public override double BaseRightX
        {
            get
            {
                return X + Orientation.Cos * Depth / 2.0;
            }

            // Only the setter is protected; like the others it translates the shape to place this
            // end and does not change Depth.
            protected set
            {
                double delta = value - BaseRightX;
                X += delta;
            }
        }

        public override double BaseRightY
        {
            get
            {
                return Y + Orientation.Sin * Depth / 2.0;
            }

            protected set
            {
                double delta = value - BaseRightY;
                Y += delta;
            }
        }

        /// <summary>
        /// The far corners are built from BaseRight and BackEdge in the same way as the near
        /// corners are built from BaseLeft and FrontEdge.
        /// </summary>
        public override double FarLeftX
        {
            get
            {
                return BaseRightX + Orientation.Sin * BackEdge / 2.0;
            }

            set
            {
                double delta = value - FarLeftX;
                X += delta;
            }
        }

        public override double FarLeftY
        {
            get
            {
                return BaseRightY - Orientation.Cos * BackEdge / 2.0;
            }

            set
            {
                double delta = value - FarLeftY;
                Y += delta;
            }
        }

        public override double FarRightX
        {
            get
            {
                return BaseRightX - Orientation.Sin * BackEdge / 2.0;
            }

            set
            {
                double delta = value - FarRightX;
                X += delta;
            }
        }

        public override double FarRightY
        {
            get
            {
                return BaseRightY + Orientation.Cos * BackEdge / 2.0;
            }

            set
            {
                double delta = value - FarRightY;
                Y += delta;
            }
        }

        /// <summary>
        /// The getter narrows the double coordinates to float. The setter makes two separate
        /// translations, X then Y, so the corner ends at the given point and the shape keeps its
        /// size.
        /// </summary>
        public System.Drawing.PointF NearLeftPoint
        {
            get
            {
                return new System.Drawing.PointF((float)NearLeftX, (float)NearLeftY);
            }

            set
            {
                NearLeftX = value.X;
                NearLeftY = value.Y;
            }
        }

        public System.Drawing.PointF NearRightPoint
        {
            get
            {
                return new System.Drawing.PointF((float)NearRightX, (float)NearRightY);
            }

            set
            {
                NearRightX = value.X;
                NearRightY = value.Y;
            }
        }

        public System.Drawing.PointF FarLeftPoint
        {
            get
            {
                return new System.Drawing.PointF((float)FarLeftX, (float)FarLeftY);
            }

            set
            {
                FarLeftX = value.X;
                FarLeftY = value.Y;
            }
        }

        public System.Drawing.PointF FarRightPoint
        {
            get
            {
                return new System.Drawing.PointF((float)FarRightX, (float)FarRightY);
            }

            set
            {
                FarRightX = value.X;
                FarRightY = value.Y;
            }
        }

        public System.Drawing.PointF TopMidPoint
        {
            get
            {
                return new System.Drawing.PointF((float)TopMidX, (float)TopMidY);
            }

            set
            {
                TopMidX = value.X;
                TopMidY = value.Y;
            }
        }

        public System.Drawing.PointF BottomMidPoint
        {
            get
            {
                return new System.Drawing.PointF((float)BottomMidX, (float)BottomMidY);
            }

            set
            {
                BottomMidX = value.X;
                BottomMidY = value.Y;
            }
        }

        /// <summary>
        /// Each read builds a new Segment from the current corners. NearSide, RightSide, FarSide
        /// and LeftSide each start where the previous one ends, so in that order they form one
        /// closed loop.
        /// </summary>
        public virtual esbb.Segment NearSide
        {
            get
            {
                return new esbb.Segment(NearLeftPoint, NearRightPoint);
            }
        }

        public virtual esbb.Segment RightSide
        {
            get
            {
                return new esbb.Segment(NearRightPoint, FarRightPoint);
            }
        }

        public virtual esbb.Segment FarSide
        {
            get
            {
                return new esbb.Segment(FarRightPoint, FarLeftPoint);
            }
        }

        public virtual esbb.Segment LeftSide
        {
            get
            {
                return new esbb.Segment(FarLeftPoint, NearLeftPoint);
            }
        }

        /// <summary>
        /// Corners follow the same loop order as Sides; MoveByHandle passes them to the snapping
        /// call.
        /// </summary>
        public System.Drawing.PointF[] Corners
        {
            get
            {
                return new System.Drawing.PointF[]
                    {
                        NearLeftPoint, NearRightPoint, FarRightPoint, FarLeftPoint
                    };
            }
        }

        protected override esbb.Segment[] Sides
        {
            get
            {
                return new esbb.Segment[]
                    {
                        NearSide, RightSide, FarSide, LeftSide
                    };
            }
        }

        protected double InitialDepth { get; set; }

        protected double InitialBackEdge { get; set; }

        protected double InitialFrontEdge { get; set; }

        protected double InitialCenterX { get; set; }

        protected double InitialCenterY { get; set; }

        protected s4fm.Angle DragStartOrientation { get; private set; }

        protected DragHandle BaseLeftHandle { get; private set; }

        protected DragHandle BaseRightHandle { get; private set; }

        protected DragHandle LeftMidHandle { get; private set; }

        protected DragHandle RightMidHandle { get; private set; }

        protected DragHandle NearLeftHandle { get; private set; }

        protected DragHandle NearRightHandle { get; private set; }

        protected DragHandle FarLeftHandle { get; private set; }

        protected DragHandle FarRightHandle { get; private set; }

        protected RotationHandle RotateHandle { get; private set; }

        /// <summary>
        /// Holds FrontEdge and Depth and derives BackEdge so that the sides spread by the given
        /// full angle in radians. Each side leans by half of the angle, so the far end is wider by
        /// 2·Depth·tan(angle/2). Example: 53.13° with Front 2 and Depth 4 gives tan 26.57° = 0.5,
        /// so Back = 2 + 8·0.5 = 6.
        /// </summary>
        public virtual void SetBackAngle(double angle)
        {
            angle /= 2.0;
            BackEdge = FrontEdge + (2 * Depth * System.Math.Tan(angle));
        }

        /// <summary>
        /// Holds BackEdge and derives FrontEdge by narrowing it. Example: 50° with Back 6 and Depth
        /// 4 gives Front = 6 - 8·tan 25° ≈ 2.27. A wide angle can produce a value below 2, and the
        /// FrontEdge setter then floors it at 2.
        /// </summary>
        public virtual void SetFrontAngle(double angle)
        {
            angle /= 2.0;
            FrontEdge = BackEdge - (2 * Depth * System.Math.Tan(angle));
        }

        public override string KindName()
        {
            return "Trapezoid";
        }

        public override object Clone()
        {
            // The copy is rebuilt through the full constructor from the five geometry values, with
            // a cloned Orientation so the two shapes do not share one Angle instance.
            // Attributes.CopyTo is then applied to the copy.
            TrapezoidZone clone = new TrapezoidZone(X, Y, Depth, FrontEdge, BackEdge, Orientation.Clone());
            Attributes.CopyTo(clone);
            return clone;
        }

        /// <summary>
        /// Handles are built only when MoveHandle is still null; later calls reuse the same
        /// instances, collect them and reposition them. Every handle reports both DragMoved and
        /// DragFinished back to this shape. MoveHandle is hidden, and the rotation handle starts
        /// pointing opposite Orientation.
        /// </summary>
        public override System.Collections.Generic.List<DragHandle> CreateHandles()
        {
            if (MoveHandle == null)
            {
                MoveHandle = new DragHandle(0.0, 0.0, HandleKind.Move, this, false);
                MoveHandle.IsVisible = false;
                MoveHandle.DragFinished += new DragFinishedHandler(OnHandleDragFinished);
                MoveHandle.DragMoved += new DragMovedHandler(OnHandleDragged);

                BaseLeftHandle = new DragHandle(0.0, 0.0, HandleKind.Resize, this, false);
                BaseLeftHandle.DragFinished += new DragFinishedHandler(OnHandleDragFinished);
                BaseLeftHandle.DragMoved += new DragMovedHandler(OnHandleDragged);
                BaseRightHandle = new DragHandle(0.0, 0.0, HandleKind.Resize, this, false);
                BaseRightHandle.DragFinished += new DragFinishedHandler(OnHandleDragFinished);
                BaseRightHandle.DragMoved += new DragMovedHandler(OnHandleDragged);
                LeftMidHandle = new DragHandle(0.0, 0.0, HandleKind.Resize, this, false);
                LeftMidHandle.DragFinished += new DragFinishedHandler(OnHandleDragFinished);
                LeftMidHandle.DragMoved += new DragMovedHandler(OnHandleDragged);
                RightMidHandle = new DragHandle(0.0, 0.0, HandleKind.Resize, this, false);
                RightMidHandle.DragFinished += new DragFinishedHandler(OnHandleDragFinished);
                RightMidHandle.DragMoved += new DragMovedHandler(OnHandleDragged);
                NearLeftHandle = new DragHandle(0.0, 0.0, HandleKind.Resize, this, false);
                NearLeftHandle.DragFinished += new DragFinishedHandler(OnHandleDragFinished);
                NearLeftHandle.DragMoved += new DragMovedHandler(OnHandleDragged);
                NearRightHandle = new DragHandle(0.0, 0.0, HandleKind.Resize, this, false);
                NearRightHandle.DragFinished += new DragFinishedHandler(OnHandleDragFinished);
                NearRightHandle.DragMoved += new DragMovedHandler(OnHandleDragged);
                FarLeftHandle = new DragHandle(0.0, 0.0, HandleKind.Resize, this, false);
                FarLeftHandle.DragFinished += new DragFinishedHandler(OnHandleDragFinished);
                FarLeftHandle.DragMoved += new DragMovedHandler(OnHandleDragged);
                FarRightHandle = new DragHandle(0.0, 0.0, HandleKind.Resize, this, false);
                FarRightHandle.DragFinished += new DragFinishedHandler(OnHandleDragFinished);
                FarRightHandle.DragMoved += new DragMovedHandler(OnHandleDragged);

                RotateHandle = new RotationHandle(0.0, 0.0, 20.0, new s4fm.Angle(Orientation.Degrees + 180.0), 1.0, this, false);
                RotateHandle.DragMoved += new DragMovedHandler(OnHandleDragged);
                RotateHandle.DragFinished += new DragFinishedHandler(OnHandleDragFinished);
            }

            // The list holds references, so the positions that UpdateHandles sets afterwards still
            // apply to the returned handles.
            System.Collections.Generic.List<DragHandle> handles = GetHandles();

            UpdateHandles();

            return handles;
        }

        /// <summary>
        /// AddLine calls inside one figure are joined end to end. CloseFigure adds the fourth edge
        /// from FarLeft back to NearLeft, so LeftSide is never added explicitly.
        /// </summary>
        public override System.Drawing.Drawing2D.GraphicsPath BuildOutline()
        {
            System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
            outline.AddLine(NearSide.Start, NearSide.End);
            outline.AddLine(RightSide.Start, RightSide.End);
            outline.AddLine(FarSide.Start, FarSide.End);
            outline.CloseFigure();

            return outline;
        }

        /// <summary>
        /// RotateHandle.Heading is read here, so handles are created first if needed. The heading
        /// is turned back by a half turn, which gives Orientation while the handle rests in its
        /// default position.
        /// </summary>
        public override System.Drawing.Drawing2D.GraphicsPath BuildRotatedPath(double size)
        {
            if (RotateHandle == null)
            {
                CreateHandles();
            }

            return CreateRotationPath(new s4fm.Angle(RotateHandle.Heading.Degrees - s4fm.Angle.HalfTurn.Degrees), size);
        }

        /// <summary>
        /// Clips a straight line through (x, y) along direction to the trapezoid, returning one
        /// path for each span inside the outline. Sides are tested in the order left, near, right,
        /// far. A NaN coordinate in a returned point means that side was not hit.
        /// </summary>
        public override System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> ClipToLine(
            double x,
            double y,
            s4fm.Angle direction)
        {
            System.Collections.Generic.List<System.Drawing.PointF> hits = new System.Collections.Generic.List<System.Drawing.PointF>();

            System.Drawing.PointF leftHit = Intersections.Intersect(x, y, direction, FarLeftX, FarLeftY, NearLeftX, NearLeftY);
            if (!float.IsNaN(leftHit.X) && !float.IsNaN(leftHit.Y))
            {
                hits.Add(leftHit);
            }
            System.Drawing.PointF nearHit = Intersections.Intersect(x, y, direction, NearLeftX, NearLeftY, NearRightX, NearRightY);
            // A line through a corner meets two adjoining sides at the same point. A hit equal to
            // any earlier kept hit is skipped so the corner counts once. The Count test skips the
            // comparisons while nothing has been kept yet.
            if (!float.IsNaN(nearHit.X) && !float.IsNaN(nearHit.Y) && (hits.Count == 0 || leftHit != nearHit))
            {
                hits.Add(nearHit);
            }

            System.Drawing.PointF rightHit = Intersections.Intersect(x, y, direction, NearRightX, NearRightY, FarRightX, FarRightY);
            if (!float.IsNaN(rightHit.X) && !float.IsNaN(rightHit.Y) && (hits.Count == 0 || leftHit != rightHit && nearHit != rightHit))
            {
                hits.Add(rightHit);
            }

            System.Drawing.PointF farHit = Intersections.Intersect(x, y, direction, FarRightX, FarRightY, FarLeftX, FarLeftY);
            if (!float.IsNaN(farHit.X) && !float.IsNaN(farHit.Y) && (hits.Count == 0 || leftHit != farHit && nearHit != farHit && rightHit != farHit))
            {
                hits.Add(farHit);
            }

            System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> paths = new System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath>();
            if (hits.Count == 0)
            {
                return paths;
            }

            // The outline is convex, so a crossing line gives two hits. An odd count comes from
            // touching a single corner. Duplicating the last hit turns it into a zero-length span
            // instead of leaving an unpaired point.
            if (hits.Count % 2 > 0)
            {
                hits.Add(hits[hits.Count - 1]);
            }

            // After sorting with PointOrdering.Compare, consecutive pairs of hits (0 and 1, 2 and
            // 3, and so on) become the span ends.
            hits.Sort(s4ge.PointOrdering.Compare);
            for (int index = 0; index < hits.Count; index += 2)
            {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

                // Each paired hit goes through the six-argument Intersect overload together with
                // the clip line before it becomes a path endpoint.
                System.Drawing.PointF start = Intersections.Intersect(
                    hits[index].X,
                    hits[index].Y,
                    0.0,
                    x,
                    y,
                    direction);

                System.Drawing.PointF end = Intersections.Intersect(
                    hits[index + 1].X,
                    hits[index + 1].Y,
                    0.0,
                    x,
                    y,
                    direction);

                path.AddLine(start.X, start.Y, end.X, end.Y);
                paths.Add(path);
            }

            return paths;
        }

        /// <summary>
        /// Writes three parallel sections keyed by the same names. Properties holds the values,
        /// Labels the display names, and Units gives metres for sizes and positions, degrees for
        /// Orientation and an empty unit for Label. Orientation is stored as a number of degrees,
        /// not as an Angle.
        /// </summary>
        public esbb.PropertyStore ToPropertyBag()
        {
            esbb.PropertyStore bag = new esbb.PropertyStore();

            string section = "Properties";
            esbb.SettingsExtensions.Write(bag, section, "Depth", Depth);
            esbb.SettingsExtensions.Write(bag, section, "FrontEdge", FrontEdge);
            esbb.SettingsExtensions.Write(bag, section, "BackEdge", BackEdge);
            esbb.SettingsExtensions.Write(bag, section, "Orientation", Orientation.Degrees);
            esbb.SettingsExtensions.Write(bag, section, "X", X);
            esbb.SettingsExtensions.Write(bag, section, "Y", Y);
            esbb.SettingsExtensions.Write(bag, section, "Label", Label);

            section = "Labels";
            esbb.SettingsExtensions.Write(bag, section, "Depth", "Depth");
            esbb.SettingsExtensions.Write(bag, section, "FrontEdge", "FrontEdge");
            esbb.SettingsExtensions.Write(bag, section, "BackEdge", "BackEdge");
            esbb.SettingsExtensions.Write(bag, section, "Orientation", "Orientation");
            esbb.SettingsExtensions.Write(bag, section, "X", "X");
            esbb.SettingsExtensions.Write(bag, section, "Y", "Y");
            esbb.SettingsExtensions.Write(bag, section, "Label", "Label");

            section = "Units";
            esbb.SettingsExtensions.Write(bag, section, "Depth", "m");
            esbb.SettingsExtensions.Write(bag, section, "FrontEdge", "m");
            esbb.SettingsExtensions.Write(bag, section, "BackEdge", "m");
            esbb.SettingsExtensions.Write(bag, section, "Orientation", "degree");
            esbb.SettingsExtensions.Write(bag, section, "X", "m");
            esbb.SettingsExtensions.Write(bag, section, "Y", "m");
            esbb.SettingsExtensions.Write(bag, section, "Label", "");

            return bag;
        }

        /// <summary>
        /// Builds the shape from a rubber-band drag with Orientation 0. The horizontal extent
        /// becomes Depth, the vertical extent becomes the wide edge, and the narrow edge is a third
        /// of it. Example: start (0,0), end (90,30) with no snapping gives Depth 90, BackEdge 30,
        /// FrontEdge 10, with the near end at x 0.
        /// </summary>
        public override void InitFromDrag(
            System.Drawing.PointF start,
            System.Drawing.PointF end,
            DragContext dragContext,
            bool constrain)
        {
            Orientation = new s4fm.Angle(0.0);
            Depth = System.Math.Abs(end.X - start.X);
            double height = System.Math.Abs(end.Y - start.Y);
            double ratio = 3.0;

            // Dragging right puts the near end at start.X and makes BackEdge the wide edge.
            // Dragging left puts the far end at start.X and makes FrontEdge the wide edge.
            if (end.X > start.X)
            {
                BaseLeftX = start.X;
                BackEdge = height;
            }
            else
            {
                BaseRightX = start.X;
                FrontEdge = height;
            }

            // At Orientation 0, BaseLeftY equals Y, so this centres the shape on the middle row of
            // the drag.
            BaseLeftY = (start.Y + end.Y) / 2.0f;

            System.Drawing.PointF anchor;

            // The anchor is the base end at start.X. Snapping changes Depth, which grows about the
            // centre, so the anchor is written back afterwards to return that end to the start
            // point.
            anchor = GetBaseAnchor(start, end);

            if (end.X > start.X)
            {
                // Only the side at the moving end is offered for snapping, and the returned offset
                // is added to Depth.
                Depth += DragContext.Snap(dragContext, new esbb.Segment[] { FarSide }, SnapMode.All);
            }
            else
            {
                Depth += DragContext.Snap(dragContext, new esbb.Segment[] { NearSide }, SnapMode.All);
            }

            SetBaseAnchor(start, end, anchor);

            // GetCornerAnchor picks the wide-end corner that lies on the start row. Dragging down
            // and right, for example, it is FarLeft at (end.X, start.Y). That corner is restored
            // after the edge widths change.
            anchor = GetCornerAnchor(start, end);

            if (end.Y > start.Y && end.X > start.X)
            {
                // The 3:1 ratio is applied before snapping so that the wide edge being snapped has
                // its final proportions. It is applied again afterwards because the EdgeAverage
                // shift moves both edges and would upset the ratio. Each quadrant passes the wide
                // edge with its own start and end order.
                FrontEdge = BackEdge / ratio;
                EdgeAverage += DragContext.Snap(dragContext, new esbb.Segment[] { new esbb.Segment(FarLeftPoint, FarRightPoint) }, false, SnapMode.All);
                FrontEdge = BackEdge / ratio;
            }
            else if (end.Y > start.Y && end.X <= start.X)
            {
                BackEdge = FrontEdge / ratio;
                EdgeAverage += DragContext.Snap(dragContext, new esbb.Segment[] { new esbb.Segment(NearLeftPoint, NearRightPoint) }, false, SnapMode.All);
                BackEdge = FrontEdge / ratio;
            }
            else if (end.X > start.X)
            {
                FrontEdge = BackEdge / ratio;
                EdgeAverage += DragContext.Snap(dragContext, new esbb.Segment[] { new esbb.Segment(FarRightPoint, FarLeftPoint) }, false, SnapMode.All);
                FrontEdge = BackEdge / ratio;
            }
            else
            {
                BackEdge = FrontEdge / ratio;
                EdgeAverage += DragContext.Snap(dragContext, new esbb.Segment[] { new esbb.Segment(NearRightPoint, NearLeftPoint) }, false, SnapMode.All);
                BackEdge = FrontEdge / ratio;
            }

            SetCornerAnchor(start, end, anchor);

            // Constraining makes the wide edge equal to Depth. If Depth exceeds both edges, the
            // wide edge grows to Depth with the corner anchor held; otherwise Depth grows to the
            // wider edge with the base anchor held. Example: Depth 90, Back 30, Front 10 becomes
            // Back 90, Front 30.
            if (constrain)
            {
                double back = BackEdge;
                double front = FrontEdge;

                if (Depth > front && Depth > back)
                {
                    System.Drawing.PointF corner;

                    corner = GetCornerAnchor(start, end);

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

                    SetCornerAnchor(start, end, corner);
                }
                else
                {
                    System.Drawing.PointF baseAnchor = GetBaseAnchor(start, end);
                    Depth = System.Math.Max(back, front);
                    SetBaseAnchor(start, end, baseAnchor);
                }
            }
        }

        /// <summary>
        /// The base values are written first. The three sizes follow under the same prefix with
        /// plain key names.
        /// </summary>
        public override void WriteProperties(esbb.PropertyStore bag, string prefix)
        {
            base.WriteProperties(bag, prefix);

            esbb.SettingsExtensions.Write(bag, prefix, "Depth", Depth);
            esbb.SettingsExtensions.Write(bag, prefix, "FrontEdge", FrontEdge);
            esbb.SettingsExtensions.Write(bag, prefix, "BackEdge", BackEdge);
        }

        /// <summary>
        /// Reads the prefix-dot keys and passes each current value to Read together with its key.
        /// Depth is read before the edges, and each value goes through its clamping setter.
        /// </summary>
        protected override void ReadProperties(esbb.PropertyStore bag, string prefix)
        {
            Depth = bag.Read(prefix + ".Depth", Depth);
            FrontEdge = bag.Read(prefix + ".FrontEdge", FrontEdge);
            BackEdge = bag.Read(prefix + ".BackEdge", BackEdge);
        }

        /// <summary>
        /// FrontLeft and FrontRight lie on the cross-section NearDistance along the axis from the
        /// near end, spread by the interpolated width FrontWidthAt. At NearDistance 0 they coincide
        /// with NearLeft and NearRight. The Back variants below do the same at FarDistance.
        /// </summary>
        public override double FrontLeftX(AnchorPoint anchor)
        {
            return ProjectNearX(anchor) + (Orientation.Sin * FrontWidthAt(anchor) / 2.0);
        }

        public override double FrontLeftY(AnchorPoint anchor)
        {
            return ProjectNearY(anchor) - (Orientation.Cos * FrontWidthAt(anchor) / 2.0);
        }

        public override double FrontRightX(AnchorPoint anchor)
        {
            return ProjectNearX(anchor) - (Orientation.Sin * FrontWidthAt(anchor) / 2.0);
        }

        public override double FrontRightY(AnchorPoint anchor)
        {
            return ProjectNearY(anchor) + (Orientation.Cos * FrontWidthAt(anchor) / 2.0);
        }

        public override double BackLeftX(AnchorPoint anchor)
        {
            return ProjectFarX(anchor) + (Orientation.Sin * BackWidthAt(anchor) / 2.0);
        }

        public override double BackLeftY(AnchorPoint anchor)
        {
            return ProjectFarY(anchor) - (Orientation.Cos * BackWidthAt(anchor) / 2.0);
        }

        public override double BackRightX(AnchorPoint anchor)
        {
            return ProjectFarX(anchor) - (Orientation.Sin * BackWidthAt(anchor) / 2.0);
        }

        public override double BackRightY(AnchorPoint anchor)
        {
            return ProjectFarY(anchor) + (Orientation.Cos * BackWidthAt(anchor) / 2.0);
        }

        /// <summary>
        /// X - cos·(Depth/2 - d) equals BaseLeftX + cos·d, so the distance is measured from the
        /// near end. For the reference shape, d = 1 gives (9,0).
        /// </summary>
        public override double ProjectNearX(AnchorPoint anchor)
        {
            return X - (Orientation.Cos * ((Depth / 2.0) - anchor.NearDistance));
        }

        public override double ProjectNearY(AnchorPoint anchor)
        {
            return Y - (Orientation.Sin * ((Depth / 2.0) - anchor.NearDistance));
        }

        public override double ProjectFarX(AnchorPoint anchor)
        {
            return X - (Orientation.Cos * ((Depth / 2.0) - anchor.FarDistance));
        }

        public override double ProjectFarY(AnchorPoint anchor)
        {
            return Y - (Orientation.Sin * ((Depth / 2.0) - anchor.FarDistance));
        }

        /// <summary>
        /// Works in a local frame that does not depend on X, Y or Orientation: x is the distance
        /// along the axis, y is plus or minus half the width there, and z is the anchor height.
        /// Points 0 to 3 are near +, near -, far + and far -. The two CurveSegments take points 1
        /// to 3 and 0 to 2, and they share near - and far +, the diagonal of the quadrilateral.
        /// </summary>
        public override System.Collections.Generic.ICollection<s4ge.CurveSegment> BuildSegments(AnchorPoint anchor)
        {
            System.Collections.Generic.List<s4co.Point3D> points = new System.Collections.Generic.List<s4co.Point3D>();
            points.Add(new s4co.Point3D(anchor.NearDistance, WidthAt(anchor.NearDistance) / 2.0, anchor.NearHeight));
            points.Add(new s4co.Point3D(anchor.NearDistance, -WidthAt(anchor.NearDistance) / 2.0, anchor.NearHeight));
            points.Add(new s4co.Point3D(anchor.FarDistance, WidthAt(anchor.FarDistance) / 2.0, anchor.FarHeight));
            points.Add(new s4co.Point3D(anchor.FarDistance, -WidthAt(anchor.FarDistance) / 2.0, anchor.FarHeight));

            return new System.Collections.Generic.List<s4ge.CurveSegment>()
                    {
                        new s4ge.CurveSegment(points.Skip(1)
                                                                     .Take(3)),
                        new s4ge.CurveSegment(points.Take(3))
                    };
        }

        /// <summary>
        /// Base-end handles point along Orientation. Side and corner handles point across the axis,
        /// at -90 on the left side and +90 on the right. The rotation heading is reset only while
        /// no rotation drag is running, so the snapped heading chosen during a drag is not
        /// overwritten. Radius is set to 15 on every update.
        /// </summary>
        protected override void UpdateHandles()
        {
            base.UpdateHandles();

            MoveHandle.X = CenterX;
            MoveHandle.Y = CenterY;

            BaseLeftHandle.X = BaseLeftX;
            BaseLeftHandle.Y = BaseLeftY;
            BaseLeftHandle.HasDirection = true;
            BaseLeftHandle.Direction.Degrees = Orientation.Degrees;

            BaseRightHandle.X = BaseRightX;
            BaseRightHandle.Y = BaseRightY;
            BaseRightHandle.HasDirection = true;
            BaseRightHandle.Direction.Degrees = Orientation.Degrees;

            LeftMidHandle.X = TopMidX;
            LeftMidHandle.Y = TopMidY;
            LeftMidHandle.HasDirection = true;
            LeftMidHandle.Direction.Degrees = Orientation.Degrees - 90.0;

            RightMidHandle.X = BottomMidX;
            RightMidHandle.Y = BottomMidY;
            RightMidHandle.HasDirection = true;
            RightMidHandle.Direction.Degrees = Orientation.Degrees + 90.0;

            NearLeftHandle.X = NearLeftX;
            NearLeftHandle.Y = NearLeftY;
            NearLeftHandle.HasDirection = true;
            NearLeftHandle.Direction.Degrees = Orientation.Degrees - 90.0;

            NearRightHandle.X = NearRightX;
            NearRightHandle.Y = NearRightY;
            NearRightHandle.HasDirection = true;
            NearRightHandle.Direction.Degrees = Orientation.Degrees + 90.0;

            FarLeftHandle.X = FarLeftX;
            FarLeftHandle.Y = FarLeftY;
            FarLeftHandle.HasDirection = true;
            FarLeftHandle.Direction.Degrees = Orientation.Degrees - 90.0;

            FarRightHandle.X = FarRightX;
            FarRightHandle.Y = FarRightY;
            FarRightHandle.HasDirection = true;
            FarRightHandle.Direction.Degrees = Orientation.Degrees + 90.0;

            RotateHandle.PivotX = CenterX;
            RotateHandle.PivotY = CenterY;
            if (DragStartOrientation.IsUndefined)
            {
                RotateHandle.Heading = new s4fm.Angle(Orientation.Degrees + s4fm.Angle.HalfTurn.Degrees);
            }

            RotateHandle.Radius = 15.0;
        }

        protected override void OnHandleDragged(
            object sender,
            double x,
            double y,
            bool constrain,
            DragContext dragContext,
            BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            // On the final frame the flag is the default value. On every other frame it is the
            // value 1 cast to the flag type, and the routines below OR it into their change
            // notifications.
            BRASATRA.Focus.Model.AudienceZoneChangedTypes dragFlag = stage == BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging
                ? default(BRASATRA.Focus.Model.AudienceZoneChangedTypes)
                : (BRASATRA.Focus.Model.AudienceZoneChangedTypes)1;

            // The first frame of a drag records the starting Width (that is, Depth), both edges
            // and the centre. Constrained resizes scale from these values and unconstrained ones
            // restore them, so they must stay fixed until OnHandleDragFinished resets them to NaN.
            if (double.IsNaN(InitialDepth))
            {
                InitialDepth = Width;
            }

            if (double.IsNaN(InitialBackEdge))
            {
                InitialBackEdge = BackEdge;
            }

            if (double.IsNaN(InitialFrontEdge))
            {
                InitialFrontEdge = FrontEdge;
            }

            if (double.IsNaN(InitialCenterX))
            {
                InitialCenterX = CenterX;
            }

            if (double.IsNaN(InitialCenterY))
            {
                InitialCenterY = CenterY;
            }

            // Until RotateByHandle records DragStartOrientation, the rotation heading is held
            // opposite Orientation. During a rotation drag this stops after the first frame.
            if (DragStartOrientation.IsUndefined)
            {
                RotateHandle.Heading = new s4fm.Angle(Orientation.Degrees + 180.0);
            }

            // DragStartState is taken from Attributes only while it is null, so it holds the state
            // at the start of the drag.
            if (DragStartState == null)
            {
                DragStartState = Attributes.Capture(this);
            }

            // Routing compares references, except for the rotation handle, which uses Equals.
            // Senders this class does not own go to the base handler; for OrientationHandle the
            // rotation heading is then realigned and a ClickOnly change is raised.
            if (sender == (object)MoveHandle)
            {
                MoveByHandle(x, y, constrain, dragContext, stage, dragFlag);
            }
            else if (sender == (object)BaseLeftHandle)
            {
                ResizeFromBaseLeft(x, y, constrain, dragContext, stage, dragFlag);
            }
            else if (sender == (object)BaseRightHandle)
            {
                ResizeFromBaseRight(x, y, constrain, dragContext, stage, dragFlag);
            }
            else if (sender == (object)LeftMidHandle)
            {
                ResizeFromLeftMid(x, y, constrain, dragContext, stage, dragFlag);
            }
            else if (sender == (object)RightMidHandle)
            {
                ResizeFromRightMid(x, y, constrain, dragContext, stage, dragFlag);
            }
            else if (sender == (object)FarLeftHandle)
            {
                ResizeFromFarLeft(x, y, constrain, dragContext, stage, dragFlag);
            }
            else if (sender == (object)FarRightHandle)
            {
                ResizeFromFarRight(x, y, constrain, dragContext, stage, dragFlag);
            }
            else if (sender == (object)NearLeftHandle)
            {
                ResizeFromNearLeft(x, y, constrain, dragContext, stage, dragFlag);
            }
            else if (sender == (object)NearRightHandle)
            {
                ResizeFromNearRight(x, y, constrain, dragContext, stage, dragFlag);
            }
            else if (sender.Equals(RotateHandle))
            {
                RotateByHandle(x, y, stage, dragFlag);
            }
            else
            {
                base.OnHandleDragged(sender, x, y, constrain, dragContext, stage);
                if (sender == (object)OrientationHandle)
                {
                    RotateHandle.Heading.Degrees = Orientation.Degrees + 180.0;
                    RaiseChanged(
                        RotateHandle.GetChangeSource(),
                        BRASATRA.Focus.Model.AudienceZoneChangedTypes.All | dragFlag,
                        BRASATRA.Focus.Model.ProjectChangedStage.ClickOnly);
                }
            }
        }

        /// <summary>
        /// Moves the rotation handle only between two headings. The cursor's angle about the
        /// centre, taken relative to Orientation, is rounded to a multiple of 180°. The heading
        /// becomes Orientation when the cursor is ahead of the centre, or Orientation ± 180 (the
        /// resting heading) when it is behind. An exact 90° rounds to even, giving 0.
        /// </summary>
        private void RotateByHandle(
            double x,
            double y,
            BRASATRA.Focus.Model.ProjectChangedStage stage,
            BRASATRA.Focus.Model.AudienceZoneChangedTypes changeFlag)
        {
            // The heading at the start of the rotation drag is recorded so the final frame can
            // tell whether anything changed.
            if (DragStartOrientation.IsUndefined)
            {
                DragStartOrientation = RotateHandle.Heading.Clone();
            }

            double dx = x - CenterX;
            double dy = y - CenterY;
            s4fm.Angle relative = new s4fm.Angle(dy, dx);
            relative.Subtract(Orientation);
            double step = System.Math.Round(relative.Degrees / 180.0) * 180.0;
            s4fm.Angle previous = RotateHandle.Heading.Clone();
            RotateHandle.Heading.Degrees = Orientation.Degrees + step;

            // On release, a heading more than 45° from the resting heading means the flip was
            // chosen. FrontEdge and BackEdge swap and Orientation turns a half turn; a
            // RightTrapezoid also toggles IsMirrored. The outline is symmetric about its centre
            // line, so reversing the axis while swapping the edges keeps the same outline.
            // Position is saved before and written back after.
            if (stage == BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging)
            {
                System.Drawing.PointF position = Position;
                // Example: Orientation 30 with heading 210 gives (30 - 210 + 180) % 360 = 0, so no
                // flip. Heading 30 gives 180, so the edges swap and Orientation becomes 30 - 180 =
                // -150.
                if (System.Math.Abs((Orientation.Degrees - RotateHandle.Heading.Degrees + 180.0) % 360.0) > 45.0)
                {
                    RightTrapezoid rightTrapezoid = this as RightTrapezoid;
                    if (rightTrapezoid != null)
                    {
                        rightTrapezoid.IsMirrored = !rightTrapezoid.IsMirrored;
                    }

                    double front = FrontEdge;
                    FrontEdge = BackEdge;
                    BackEdge = front;
                }

                Orientation = new s4fm.Angle(RotateHandle.Heading.Degrees - 180.0);
                Position = position;
                // The final change is raised only if the heading ended away from where it started.
                // On other frames the else branch raises one only when the heading moved since the
                // previous frame, so movement within one half raises nothing.
                if (System.Math.Abs(DragStartOrientation.Degrees - RotateHandle.Heading.Degrees) > 0.001)
                {
                    RaiseChanged(RotateHandle.GetChangeSource(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.All, stage);
                }
            }
            else if (System.Math.Abs(previous.Degrees - RotateHandle.Heading.Degrees) > 0.001)
            {
                RaiseChanged(
                    RotateHandle.GetChangeSource(),
                    BRASATRA.Focus.Model.AudienceZoneChangedTypes.All | changeFlag,
                    BRASATRA.Focus.Model.ProjectChangedStage.ClickOnly);
            }
        }

        /// <summary>
        /// The near edge stays centred on the axis. The cursor is projected from NearLeft along the
        /// edge direction, and the excess over FrontEdge is doubled because both corners move
        /// apart. Example: cursor (8,2) projects 3 from NearLeft (8,-1), so growth is 1 and
        /// FrontEdge becomes 4. NearRight then lands on (8,2) and NearLeft moves to (8,-2).
        /// </summary>
        private void ResizeFromNearRight(
            double x,
            double y,
            bool constrain,
            DragContext dragContext,
            BRASATRA.Focus.Model.ProjectChangedStage stage,
            BRASATRA.Focus.Model.AudienceZoneChangedTypes changeFlag)
        {
            double dy = y - NearLeftY;
            double dx = x - NearLeftX;
            s4fm.Angle direction = new s4fm.Angle(dy, dx);
            direction.Subtract(Orientation);
            direction.Subtract(s4fm.Angle.RightAngle);
            double distance = System.Math.Sqrt(dx * dx + dy * dy);
            double growth = distance * direction.Cos - FrontEdge;
            FrontEdge += 2.0 * growth;
            // The snap offset is measured along the near edge and doubled for the same reason.
            FrontEdge += 2.0 * DragContext.Snap(dragContext, new esbb.Segment[] { new esbb.Segment(NearLeftPoint, NearRightPoint) }, false, SnapMode.All);
            // Constraining rounds the side spread to the nearest ten degrees and recomputes
            // FrontEdge with BackEdge and Depth held, so a spread of 53.13° becomes 50°.
            if (constrain)
            {
                SetFrontAngle(TenDegreesInRadians * System.Math.Round(SlopeVector.Radians / TenDegreesInRadians));
            }

            RaiseChanged(NearRightHandle.GetChangeSource(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | changeFlag, stage);
        }

        /// <summary>
        /// Mirror image of the NearRight drag: the vector starts at NearRight and the right angle
        /// is added, so the projection runs toward the left side.
        /// </summary>
        private void ResizeFromNearLeft(
            double x,
            double y,
            bool constrain,
            DragContext dragContext,
            BRASATRA.Focus.Model.ProjectChangedStage stage,
            BRASATRA.Focus.Model.AudienceZoneChangedTypes changeFlag)
        {
            double dy = y - NearRightY;
            double dx = x - NearRightX;
            s4fm.Angle direction = new s4fm.Angle(dy, dx);
            direction.Subtract(Orientation);
            direction.Add(s4fm.Angle.RightAngle);
            double distance = System.Math.Sqrt(dx * dx + dy * dy);
            double growth = distance * direction.Cos - FrontEdge;
            FrontEdge += 2.0 * growth;
            FrontEdge += 2.0 * DragContext.Snap(dragContext, new esbb.Segment[] { new esbb.Segment(NearRightPoint, NearLeftPoint) }, false, SnapMode.All);
            if (constrain)
            {
                SetFrontAngle(TenDegreesInRadians * System.Math.Round(SlopeVector.Radians / TenDegreesInRadians));
            }

            RaiseChanged(NearLeftHandle.GetChangeSource(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | changeFlag, stage);
        }

        /// <summary>
        /// Same scheme for the far edge. BackEdge grows, and the constrained spread is applied
        /// through SetBackAngle, which holds FrontEdge.
        /// </summary>
        private void ResizeFromFarRight(
            double x,
            double y,
            bool constrain,
            DragContext dragContext,
            BRASATRA.Focus.Model.ProjectChangedStage stage,
            BRASATRA.Focus.Model.AudienceZoneChangedTypes changeFlag)
        {
            double dy = y - FarLeftY;
            double dx = x - FarLeftX;
            s4fm.Angle direction = new s4fm.Angle(dy, dx);
            direction.Subtract(Orientation);
            direction.Subtract(s4fm.Angle.RightAngle);
            double distance = System.Math.Sqrt(dx * dx + dy * dy);
            double growth = distance * direction.Cos - BackEdge;
            BackEdge += 2.0 * growth;
            BackEdge += 2.0 * DragContext.Snap(dragContext, new esbb.Segment[] { new esbb.Segment(FarLeftPoint, FarRightPoint) }, false, SnapMode.All);
            if (constrain)
            {
                SetBackAngle(TenDegreesInRadians * System.Math.Round(SlopeVector.Radians / TenDegreesInRadians));
            }

            RaiseChanged(FarRightHandle.GetChangeSource(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | changeFlag, stage);
        }

        private void ResizeFromFarLeft(
            double x,
            double y,
            bool constrain,
            DragContext dragContext,
            BRASATRA.Focus.Model.ProjectChangedStage stage,
            BRASATRA.Focus.Model.AudienceZoneChangedTypes changeFlag)
        {
            double dy = y - FarRightY;
            double dx = x - FarRightX;
            s4fm.Angle direction = new s4fm.Angle(dy, dx);
            direction.Subtract(Orientation);
            direction.Add(s4fm.Angle.RightAngle);
            double distance = System.Math.Sqrt(dx * dx + dy * dy);
            double growth = distance * direction.Cos - BackEdge;
            BackEdge += 2.0 * growth;
            BackEdge += 2.0 * DragContext.Snap(dragContext, new esbb.Segment[] { new esbb.Segment(FarRightPoint, FarLeftPoint) }, false, SnapMode.All);
            if (constrain)
            {
                SetBackAngle(TenDegreesInRadians * System.Math.Round(SlopeVector.Radians / TenDegreesInRadians));
            }

            RaiseChanged(FarLeftHandle.GetChangeSource(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | changeFlag, stage);
        }

        /// <summary>
        /// Changes the width across the middle while TopMid, on the opposite side, stays fixed. The
        /// cursor is projected from TopMid across the axis. If its relative angle lies outside the
        /// open range -90° to 90°, the shape is left as it was, but the change is still raised.
        /// </summary>
        private void ResizeFromRightMid(
            double x,
            double y,
            bool constrain,
            DragContext dragContext,
            BRASATRA.Focus.Model.ProjectChangedStage stage,
            BRASATRA.Focus.Model.AudienceZoneChangedTypes changeFlag)
        {
            System.Drawing.PointF anchor = TopMidPoint;
            double dy = y - TopMidY;
            double dx = x - TopMidX;
            s4fm.Angle direction = new s4fm.Angle(dy, dx);
            direction.Subtract(Orientation);
            direction.Subtract(s4fm.Angle.RightAngle);
            if (direction.Degrees > -90.0 && direction.Degrees < 90.0)
            {
                double distance = System.Math.Sqrt(dx * dx + dy * dy);
                // Setting EdgeAverage to the projection puts BottomMid at the cursor's projection
                // once TopMid is restored, because EdgeAverage is the distance between the two
                // side midpoints.
                EdgeAverage = distance * direction.Cos;
                TopMidPoint = anchor;
                EdgeAverage += DragContext.Snap(
                    dragContext,
                    new esbb.Segment[] { new esbb.Segment(NearLeftPoint, NearRightPoint), new esbb.Segment(FarLeftPoint, FarRightPoint) },
                    false,
                    SnapMode.All);
                // A constrained drag scales Depth by the same factor as the average width,
                // measured from the drag-start values. Example: initial Depth 4 with edges 2 and 6
                // (average 4) and a new average of 6 gives Depth 6. An unconstrained drag restores
                // the starting Depth, undoing any earlier constrained frame.
                if (constrain)
                {
                    Depth = InitialDepth * 2.0 * EdgeAverage / (InitialBackEdge + InitialFrontEdge);
                }
                else
                {
                    Depth = InitialDepth;
                }

                // Depth changes about the centre, so TopMid is pinned again afterwards.
                TopMidPoint = anchor;
            }

            RaiseChanged(RightMidHandle.GetChangeSource(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | changeFlag, stage);
        }

        private void ResizeFromLeftMid(
            double x,
            double y,
            bool constrain,
            DragContext dragContext,
            BRASATRA.Focus.Model.ProjectChangedStage stage,
            BRASATRA.Focus.Model.AudienceZoneChangedTypes changeFlag)
        {
            System.Drawing.PointF anchor = BottomMidPoint;
            double dy = y - BottomMidY;
            double dx = x - BottomMidX;
            s4fm.Angle direction = new s4fm.Angle(dy, dx);
            direction.Subtract(Orientation);
            direction.Add(s4fm.Angle.RightAngle);
            if (direction.Degrees > -90.0 && direction.Degrees < 90.0)
            {
                double distance = System.Math.Sqrt(dx * dx + dy * dy);
                EdgeAverage = distance * direction.Cos;
                BottomMidPoint = anchor;
                EdgeAverage += DragContext.Snap(
                    dragContext,
                    new esbb.Segment[] { new esbb.Segment(NearRightPoint, NearLeftPoint), new esbb.Segment(FarRightPoint, FarLeftPoint) },
                    false,
                    SnapMode.All);
                if (constrain)
                {
                    Depth = InitialDepth * 2.0 * EdgeAverage / (InitialBackEdge + InitialFrontEdge);
                }
                else
                {
                    Depth = InitialDepth;
                }

                BottomMidPoint = anchor;
            }

            RaiseChanged(LeftMidHandle.GetChangeSource(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | changeFlag, stage);
        }

        /// <summary>
        /// Depth becomes the cursor's projection on the axis, measured from BaseLeft. BaseLeftPoint
        /// is captured first and written back after each Depth change. A constrained drag scales
        /// both edges by Width/InitialDepth, so Depth 4 → 8 turns edges 2 and 6 into 4 and 12.
        /// Otherwise the edges return to their drag-start values.
        /// </summary>
        private void ResizeFromBaseRight(
            double x,
            double y,
            bool constrain,
            DragContext dragContext,
            BRASATRA.Focus.Model.ProjectChangedStage stage,
            BRASATRA.Focus.Model.AudienceZoneChangedTypes changeFlag)
        {
            System.Drawing.PointF anchor = BaseLeftPoint;
            double dy = y - BaseLeftY;
            double dx = x - BaseLeftX;
            s4fm.Angle direction = new s4fm.Angle(dy, dx);
            direction.Subtract(Orientation);
            double distance = System.Math.Sqrt(dx * dx + dy * dy);
            Depth = distance * direction.Cos;
            BaseLeftPoint = anchor;
            Depth += DragContext.Snap(dragContext, new esbb.Segment[] { FarSide }, SnapMode.All);
            if (constrain)
            {
                BackEdge = InitialBackEdge * Width / InitialDepth;
                FrontEdge = InitialFrontEdge * Width / InitialDepth;
            }
            else
            {
                BackEdge = InitialBackEdge;
                FrontEdge = InitialFrontEdge;
            }

            BaseLeftPoint = anchor;
            RaiseChanged(BaseRightHandle.GetChangeSource(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | changeFlag, stage);
        }

        private void ResizeFromBaseLeft(
            double x,
            double y,
            bool constrain,
            DragContext dragContext,
            BRASATRA.Focus.Model.ProjectChangedStage stage,
            BRASATRA.Focus.Model.AudienceZoneChangedTypes changeFlag)
        {
            System.Drawing.PointF anchor = BaseRightPoint;
            double dy = y - BaseRightY;
            double dx = x - BaseRightX;
            // The vector is reversed so the projection runs from the cursor toward BaseRight. A
            // cursor behind the far end along Orientation then gives a positive Depth.
            s4fm.Angle direction = new s4fm.Angle(-dy, -dx);
            direction.Subtract(Orientation);
            double distance = System.Math.Sqrt(dx * dx + dy * dy);
            Depth = distance * direction.Cos;
            BaseRightPoint = anchor;
            Depth += DragContext.Snap(dragContext, new esbb.Segment[] { NearSide }, SnapMode.All);
            if (constrain)
            {
                BackEdge = InitialBackEdge * Width / InitialDepth;
                FrontEdge = InitialFrontEdge * Width / InitialDepth;
            }
            else
            {
                BackEdge = InitialBackEdge;
                FrontEdge = InitialFrontEdge;
            }

            BaseRightPoint = anchor;
            RaiseChanged(BaseLeftHandle.GetChangeSource(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | changeFlag, stage);
        }

        /// <summary>
        /// The centre follows the cursor, and Position is then snapped using the four corners. When
        /// constrained, motion from the drag-start centre is locked to horizontal, vertical or 45°
        /// diagonal, and this lock is applied after the snap.
        /// </summary>
        private void MoveByHandle(
            double x,
            double y,
            bool constrain,
            DragContext dragContext,
            BRASATRA.Focus.Model.ProjectChangedStage stage,
            BRASATRA.Focus.Model.AudienceZoneChangedTypes changeFlag)
        {
            CenterX = x;
            CenterY = y;
            Position = DragContext.Snap(Position, dragContext, Corners, Position, SnapMode.All);
            if (constrain)
            {
                double heading = System.Math.Atan2(CenterY - InitialCenterY, CenterX - InitialCenterX);
                // The heading is rounded to a multiple of 45°. Odd multiples give a diagonal with
                // both offsets set to the larger magnitude; even multiples zero the smaller
                // offset. From (0,0), cursor (10,9) is at 42°, which gives (10,10); cursor (10,3)
                // is at 16.7°, which gives (10,0).
                if (System.Math.Round(heading / (System.Math.PI / 4.0)) % 2.0 != 0.0)
                {
                    Y = InitialCenterY + System.Math.Sign(CenterY - InitialCenterY) * System.Math.Max(System.Math.Abs(CenterY - InitialCenterY), System.Math.Abs(CenterX - InitialCenterX));
                    X = InitialCenterX + System.Math.Sign(CenterX - InitialCenterX) * System.Math.Max(System.Math.Abs(CenterY - InitialCenterY), System.Math.Abs(CenterX - InitialCenterX));
                }
                else if (System.Math.Abs(CenterX - InitialCenterX) > System.Math.Abs(CenterY - InitialCenterY))
                {
                    CenterY = InitialCenterY;
                }
                else
                {
                    CenterX = InitialCenterX;
                }
            }

            RaiseChanged(MoveHandle.GetChangeSource(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Position | changeFlag, stage);
        }

        protected override void OnHandleDragFinished(
            object sender,
            double x,
            double y,
            bool constrain,
            DragContext dragContext)
        {
            // The release point is handled as a normal FinishedDragging frame first, because that
            // frame still reads the drag-start values. Only then are they cleared for the next
            // drag.
            OnHandleDragged(
                sender,
                x,
                y,
                constrain,
                dragContext,
                BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging);

            InitialDepth = double.NaN;
            InitialBackEdge = double.NaN;
            InitialFrontEdge = double.NaN;
            InitialCenterX = double.NaN;
            InitialCenterY = double.NaN;
            DragStartOrientation = new s4fm.Angle();
        }

        /// <summary>
        /// Width interpolated linearly from FrontEdge at distance 0 to BackEdge at Depth, and
        /// extrapolated beyond that range. For the reference shape, NearDistance 1 gives 2 + 1/4 ·
        /// 4 = 3.
        /// </summary>
        protected double FrontWidthAt(AnchorPoint anchor)
        {
            return FrontEdge + anchor.NearDistance / Depth * (BackEdge - FrontEdge);
        }

        protected double BackWidthAt(AnchorPoint anchor)
        {
            return FrontEdge + anchor.FarDistance / Depth * (BackEdge - FrontEdge);
        }

        /// <summary>
        /// Appends this shape's ten handles after the handles returned by the base, in a fixed
        /// order. CreateHandles returns this same list.
        /// </summary>
        internal override System.Collections.Generic.List<DragHandle> GetHandles()
        {
            System.Collections.Generic.List<DragHandle> handles = base.GetHandles();
            handles.Add(MoveHandle);
            handles.Add(BaseLeftHandle);
            handles.Add(BaseRightHandle);
            handles.Add(LeftMidHandle);
            handles.Add(RightMidHandle);
            handles.Add(NearLeftHandle);
            handles.Add(NearRightHandle);
            handles.Add(FarLeftHandle);
            handles.Add(FarRightHandle);
            handles.Add(RotateHandle);

            return handles;
        }

        /// <summary>
        /// Returns the base end at start.X: BaseLeft when dragging right, BaseRight otherwise.
        /// SetBaseAnchor uses the same test, so both must receive the same start and end.
        /// </summary>
        private System.Drawing.PointF GetBaseAnchor(
            System.Drawing.PointF start,
            System.Drawing.PointF end)
        {
            return end.X > start.X ? BaseLeftPoint : BaseRightPoint;
        }

        /// <summary>
        /// Returns, for each drag quadrant, the wide-end corner that lies on the start row.
        /// SetCornerAnchor uses identical tests so it writes back to the same corner.
        /// </summary>
        private System.Drawing.PointF GetCornerAnchor(
            System.Drawing.PointF start,
            System.Drawing.PointF end)
        {
            if (end.Y > start.Y && end.X > start.X)
            {
                return FarLeftPoint;
            }
            else if (end.Y > start.Y && end.X <= start.X)
            {
                return NearLeftPoint;
            }
            else if (end.X > start.X)
            {
                return FarRightPoint;
            }

            return NearRightPoint;
        }

        private void SetBaseAnchor(
            System.Drawing.PointF start,
            System.Drawing.PointF end,
            System.Drawing.PointF anchor)
        {
            if (end.X > start.X)
            {
                BaseLeftPoint = anchor;
            }
            else
            {
                BaseRightPoint = anchor;
            }
        }

        private void SetCornerAnchor(
            System.Drawing.PointF start,
            System.Drawing.PointF end,
            System.Drawing.PointF anchor)
        {
            if (end.Y > start.Y && end.X > start.X)
            {
                FarLeftPoint = anchor;
            }
            else if (end.Y > start.Y && end.X <= start.X)
            {
                NearLeftPoint = anchor;
            }
            else if (end.X > start.X)
            {
                FarRightPoint = anchor;
            }
            else
            {
                NearRightPoint = anchor;
            }
        }

        /// <summary>
        /// Same interpolation as FrontWidthAt, with the two ends weighted by (Depth - d) and d. For
        /// the reference shape at d = 2: (2·2 + 6·2)/4 = 4.
        /// </summary>
        private double WidthAt(double distance)
        {
            return (FrontEdge * (Depth - distance) + BackEdge * distance) / Depth;
        }
    }
}
