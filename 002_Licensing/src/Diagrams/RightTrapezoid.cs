/*
 * Models a trapezoid shape on top of Trapezoid, whose corner layout switches with IsFlipped
 * (exposed as RightAngleLeft). The corner properties pick, by IsFlipped, either a base trapezoid
 * corner (TrapezoidLeft/TrapezoidRight) or a point offset from it perpendicular to the orientation
 * by FrontEdge or BackEdge (Handle/Extra). Every coordinate setter translates the whole shape by
 * shifting PositionX or PositionY, so sizes never change through them. Handle drags arrive in
 * OnChildChanged, which resizes an edge, recomputes an angle through SetFrontAngle or SetBackAngle
 * and notifies. FitToLine sizes the shape from a drawn line with snapping, BuildGroups emits two
 * triangles for the outline, and RightAngleLeft is persisted next to the base properties.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace Diagrams
{
    #region "Class RightTrapezoid"

    /// <summary>
    /// Overrides the base corner, pivot and bounds geometry so that the side chosen by IsFlipped
    /// gets the right-angle layout, and reuses the base corners through the Trapezoid* properties.
    /// </summary>
    internal class RightTrapezoid : Trapezoid
    {
        #region "Constructors"

        public RightTrapezoid() : base()
        {
        }

        /// <summary>
        /// Sets IsFlipped directly rather than through RightAngleLeft, so no Location is saved and
        /// restored while the object is still being built.
        /// </summary>
        public RightTrapezoid(double x, double y, double depth, double frontEdge, double backEdge, bool rightAngleLeft, s4fm.Direction direction) : this()
        {
            this.Orientation = direction;
            this.Depth = depth;
            this.FrontEdge = frontEdge;
            this.BackEdge = backEdge;
            this.IsFlipped = rightAngleLeft;
            this.PositionX = x;
            this.PositionY = y;
        }

        #endregion

        /// <summary>
        /// The setter reads Location before flipping IsFlipped and writes it back afterwards. The
        /// corner formulas change with the flag, and restoring Location keeps the shape in place
        /// across the flip.
        /// </summary>
        public bool RightAngleLeft
        {
            get
            {
                return this.IsFlipped;
            }
            set
            {
                var oldValue = this.Location;
                this.IsFlipped = value;
                this.Location = oldValue;
            }
        }

        #region "Properties for corner points"

        /// <summary>
        /// Starts from CornerPoints when flipped, otherwise from BackMidX, then moves by GetInset
        /// perpendicular to the orientation. OrientationSign and the sign of FrontEdge choose which
        /// side the point moves to.
        /// </summary>
        protected override double PivotX
        {
            get
            {
                return (this.IsFlipped ? this.CornerPoints : BackMidX) - OrientationSign * this.Orientation.Sin * Math.Sign(FrontEdge) * GetInset();
            }
        }

        /// <summary>
        /// Worked case: FrontEdge 4, BackEdge 8, not flipped, Orientation.Cos 1. GetInset is
        /// min(12/4, 4) = 3, so PivotY = BackMidY + (-1)(1)(1)(3) = BackMidY - 3.
        /// </summary>
        protected override double PivotY
        {
            get
            {
                return (this.IsFlipped ? this.BottomLeftHandle : BackMidY) + OrientationSign * this.Orientation.Cos * Math.Sign(FrontEdge) * GetInset();
            }
        }

        /// <summary>
        /// Same inset shift as the pivot, applied to TopLeft when flipped or BottomLeft otherwise,
        /// so LeftX/LeftY sit on the inner side of the left edge.
        /// </summary>
        public override double LeftX
        {
            get
            {
                return (this.IsFlipped ? this.TopLeftX : BottomLeftX) - OrientationSign * this.Orientation.Sin * Math.Sign(FrontEdge) * GetInset();
            }
        }

        public override double LeftY
        {
            get
            {
                return (this.IsFlipped ? this.TopLeftY : BottomLeftY) + OrientationSign * this.Orientation.Cos * Math.Sign(FrontEdge) * GetInset();
            }
        }

        /// <summary>
        /// Right-side counterpart of LeftX: FrontCorner when flipped, BackCorner otherwise, shifted
        /// by the same inset.
        /// </summary>
        public override double RightX
        {
            get
            {
                return (this.IsFlipped ? this.FrontCornerX : BackCornerX) - OrientationSign * this.Orientation.Sin * Math.Sign(FrontEdge) * GetInset();
            }
        }

        public override double RightY
        {
            get
            {
                return (this.IsFlipped ? this.FrontCornerY : BackCornerY) + OrientationSign * this.Orientation.Cos * Math.Sign(FrontEdge) * GetInset();
            }
        }

        #endregion

        #region "Simulated properties for trapizoid points"

        /// <summary>
        /// Reads the base class corner, which has no inset shift. Setting it moves the whole shape
        /// by the difference: if the current value is 10 and 14 is assigned, PositionX grows by 4.
        /// </summary>
        public double TrapezoidLeftX
        {
            get
            {
                return base.LeftX;
            }
            set
            {
                var diff = value - TrapezoidLeftX;
                this.PositionX += diff;
            }
        }

        public double TrapezoidLeftY
        {
            get
            {
                return base.LeftY;
            }
            set
            {
                var diff = value - TrapezoidLeftY;
                this.PositionY += diff;
            }
        }

        /// <summary>
        /// Works like TrapezoidLeftX, but on the base right corner; assigning it also translates
        /// the shape rather than changing Depth.
        /// </summary>
        public double TrapezoidRightX
        {
            get
            {
                return base.RightX;
            }
            set
            {
                var diff = value - TrapezoidRightX;
                this.PositionX += diff;
            }
        }

        public double TrapezoidRightY
        {
            get
            {
                return base.RightY;
            }
            set
            {
                var diff = value - TrapezoidRightY;
                this.PositionY += diff;
            }
        }

        /// <summary>
        /// Point reached from the base left corner by moving FrontEdge units perpendicular to the
        /// orientation, on the side given by OrientationSign. With Orientation.Sin 0, Cos 1 and not
        /// flipped, HandleY = TrapezoidLeftY - FrontEdge.
        /// </summary>
        public double HandleX
        {
            get
            {
                return TrapezoidLeftX - OrientationSign * this.Orientation.Sin * this.FrontEdge;
            }
            set
            {
                // The difference is computed against the current HandleX, so assigning a value
                // translates the shape until the point lands there.
                var diff = value - HandleX;
                this.PositionX += diff;
            }
        }

        public double HandleY
        {
            get
            {
                return TrapezoidLeftY + OrientationSign * this.Orientation.Cos * this.FrontEdge;
            }
            set
            {
                var diff = value - HandleY;
                this.PositionY += diff;
            }
        }

        /// <summary>
        /// Counterpart of Handle on the right side: offset from the base right corner by BackEdge
        /// instead of FrontEdge.
        /// </summary>
        public double ExtraX
        {
            get
            {
                return TrapezoidRightX - OrientationSign * this.Orientation.Sin * this.BackEdge;
            }
            set
            {
                var diff = value - ExtraX;
                this.PositionX += diff;
            }
        }

        public double ExtraY
        {
            get
            {
                return TrapezoidRightY + OrientationSign * this.Orientation.Cos * this.BackEdge;
            }
            set
            {
                var diff = value - ExtraY;
                this.PositionY += diff;
            }
        }

        #endregion

        #region "Properties for RAL-constraint points"

        /// <summary>
        /// When flipped, the top-left corner is the base corner; otherwise it is the Handle point.
        /// The setter routes to the same property the getter reads, so reading back an assigned
        /// value gives that value.
        /// </summary>
        public override double TopLeftX
        {
            get
            {
                return (IsFlipped) ? TrapezoidLeftX : HandleX;
            }
            set
            {
                if (IsFlipped)
                {
                    this.TrapezoidLeftX = value;
                }
                else
                {
                    this.HandleX = value;
                }
            }
        }

        public override double TopLeftY
        {
            get
            {
                return (IsFlipped) ? TrapezoidLeftY : HandleY;
            }
            set
            {
                if (IsFlipped)
                {
                    this.TrapezoidLeftY = value;
                }
                else
                {
                    this.HandleY = value;
                }
            }
        }

        /// <summary>
        /// Same selection for the front corner: the base right corner when flipped, the Extra point
        /// otherwise.
        /// </summary>
        public override double FrontCornerX
        {
            get
            {
                return (IsFlipped) ? TrapezoidRightX : ExtraX;
            }
            set
            {
                if (IsFlipped)
                {
                    this.TrapezoidRightX = value;
                }
                else
                {
                    this.ExtraX = value;
                }
            }
        }

        public override double FrontCornerY
        {
            get
            {
                return (IsFlipped) ? TrapezoidRightY : ExtraY;
            }
            set
            {
                if (IsFlipped)
                {
                    this.TrapezoidRightY = value;
                }
                else
                {
                    this.ExtraY = value;
                }
            }
        }

        /// <summary>
        /// Opposite choice to TopLeftX. For either value of IsFlipped, one of TopLeft and
        /// BottomLeft is the base corner and the other is the Handle point.
        /// </summary>
        public override double BottomLeftX
        {
            get
            {
                return (!IsFlipped) ? TrapezoidLeftX : HandleX;
            }
            set
            {
                if (!IsFlipped)
                {
                    this.TrapezoidLeftX = value;
                }
                else
                {
                    this.HandleX = value;
                }
            }
        }

        public override double BottomLeftY
        {
            get
            {
                return (!IsFlipped) ? TrapezoidLeftY : HandleY;
            }
            set
            {
                if (!IsFlipped)
                {
                    this.TrapezoidLeftY = value;
                }
                else
                {
                    this.HandleY = value;
                }
            }
        }

        /// <summary>
        /// Opposite choice to FrontCornerX. Together the two pair the base right corner with the
        /// Extra point.
        /// </summary>
        public override double BackCornerX
        {
            get
            {
                return (!IsFlipped) ? TrapezoidRightX : ExtraX;
            }
            set
            {
                if (!IsFlipped)
                {
                    this.TrapezoidRightX = value;
                }
                else
                {
                    this.ExtraX = value;
                }
            }
        }

        public override double BackCornerY
        {
            get
            {
                return (!IsFlipped) ? TrapezoidRightY : ExtraY;
            }
            set
            {
                if (!IsFlipped)
                {
                    this.TrapezoidRightY = value;
                }
                else
                {
                    this.ExtraY = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns Depth unchanged. OnChildChanged reads it to seed InitialDepth when a drag
        /// begins.
        /// </summary>
        public override double DepthCopy
        {
            get
            {
                return Depth;
            }
        }

        /// <summary>
        /// +1 when flipped, -1 otherwise. Every perpendicular offset in this class is multiplied by
        /// it, so flipping mirrors those offsets to the other side of the depth axis.
        /// </summary>
        private int OrientationSign
        {
            get
            {
                return IsFlipped ? 1 : -1;
            }
        }

        /// <summary>
        /// 0/1 switches used by the anchor methods. For any IsFlipped value, exactly one of
        /// LeftFactor and RightFactor is 1, so only one family of anchor offsets is non-zero.
        /// </summary>
        private int LeftFactor
        {
            get
            {
                return IsFlipped ? 1 : 0;
            }
        }

        private int RightFactor
        {
            get
            {
                return IsFlipped ? 0 : 1;
            }
        }

        /// <summary>
        /// The hidden and active handle properties swap the same four handles. The one hidden for
        /// one IsFlipped value is the active one for the other, and UpdateHandles hides or shows
        /// them to match.
        /// </summary>
        private ControlHandle HiddenFrontHandle
        {
            get
            {
                return IsFlipped ? this.EdgeMidPoint : this.InitialDepth;
            }
        }

        private ControlHandle HiddenBackHandle
        {
            get
            {
                return IsFlipped ? this.FrontHandle : this.BackHandle;
            }
        }

        private ControlHandle ActiveFrontHandle
        {
            get
            {
                return IsFlipped ? this.InitialDepth : this.EdgeMidPoint;
            }
        }

        private ControlHandle ActiveBackHandle
        {
            get
            {
                return IsFlipped ? this.BackHandle : this.FrontHandle;
            }
        }

        #region "Methods"

        /// <summary>
        /// Holds FrontEdge and derives BackEdge from the angle. With FrontEdge 4, Depth 10 and
        /// angle π/4 (tan 1), BackEdge becomes 14; an angle of 0 makes both edges equal.
        /// </summary>
        public override void SetBackAngle(double angle)
        {
            this.BackEdge = FrontEdge + Depth * Math.Tan(angle);
        }

        /// <summary>
        /// Inverse of SetBackAngle with BackEdge held. With BackEdge 14, Depth 10 and angle π/4,
        /// FrontEdge becomes 4.
        /// </summary>
        public override void SetFrontAngle(double angle)
        {
            this.FrontEdge = BackEdge - Depth * Math.Tan(angle);
        }

        public override string GetShapeName()
        {
            return "Right Trapezoid";
        }

        /// <summary>
        /// Builds the copy from position, sizes, RightAngleLeft and Orientation.Copy(), then adds
        /// it to the same Owner before returning it.
        /// </summary>
        public override object Clone()
        {
            var NewInstance = new RightTrapezoid(this.PositionX, this.PositionY, this.Depth, this.FrontEdge, this.BackEdge, this.RightAngleLeft, this.Orientation.Copy());
            this.Owner.Add(NewInstance);
            return NewInstance;
        }

        /// <summary>
        /// The pivot depends on IsFlipped, so it is read before the orientation change and the
        /// toggle, and written back afterwards. This turns the shape about its pivot instead of
        /// shifting it. A change notification covering all change types follows.
        /// </summary>
        public override void FlipOrientation()
        {
            var dblW = this.PivotX;
            var dblH = this.PivotY;
            this.Orientation.Subtract(s4fm.Direction.Opposite);
            this.Orientation.Copy();
            this.IsFlipped = !this.IsFlipped;
            this.PivotX = dblW;
            this.PivotY = dblH;
            this.NotifyChanged(null, s4fm.AudienceZoneChangedTypes.All, s4fm.ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Same pivot-preserving toggle as FlipOrientation, but Orientation is not changed, so only
        /// the side of the right-angle layout swaps.
        /// </summary>
        public override void ToggleOrientation()
        {
            var dblW = this.PivotX;
            var dblH = this.PivotY;
            this.Orientation.Copy();
            this.IsFlipped = !this.IsFlipped;
            this.PivotX = dblW;
            this.PivotY = dblH;
            this.NotifyChanged(null, s4fm.AudienceZoneChangedTypes.All, s4fm.ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Resets the orientation to 0, takes Depth from the horizontal span and one edge from the
        /// vertical span, and flips when the line runs toward larger Y. Example: start (0,0), end
        /// (10,6) gives Depth 10, IsFlipped true, TrapezoidLeftX 0 and BackEdge 6.
        /// </summary>
        public override void FitToLine(PointF start, PointF end, GeometryHelper helper, bool fitDepth)
        {
            double dblDist, dblInterval;
            this.Orientation = new s4fm.Direction(0d);
            dblDist = Math.Abs(end.X - start.X);
            this.Depth = dblDist;
            dblInterval = Math.Abs(end.Y - start.Y);
            // Set before any corner is assigned, because every corner setter below chooses its
            // formula from IsFlipped.
            this.IsFlipped = end.Y > start.Y;
            // A rightward line anchors the left corner at start and sizes BackEdge; otherwise,
            // including equal X, the right corner is anchored and FrontEdge is sized.
            if (end.X > start.X)
            {
                TrapezoidLeftX = start.X;
                this.BackEdge = dblInterval;
            }
            else
            {
                TrapezoidRightX = start.X;
                this.FrontEdge = dblInterval;
            }
            TrapezoidLeftY = start.Y;

            // The anchored X is saved before Depth is snapped and put back afterwards, so the snap
            // lengthens the shape without moving the anchored end.
            var dblRAL = this.GetAnchorX(start, end);
            if (end.X > start.X)
            {
                this.Depth += GeometryHelper.GetSnapOffset(helper, new esbb.Segment[] { this.BackMidX }, SnapSettings.Default);
            }
            else
            {
                this.Depth += GeometryHelper.GetSnapOffset(helper, new esbb.Segment[] { this.CornerPoints }, SnapSettings.Default);
            }

            this.SetAnchorX(start, end, dblRAL);
            // The anchor corner for the line's quadrant is saved so it can be restored after the
            // edge adjustments below.
            var pglRALPoint = this.GetAnchorCorner(start, end);
            // Each quadrant sets the other edge to half of the one sized from the line, applies a
            // snap offset to EdgeMidPoint, then sets the half value again. The second assignment
            // brings the edge back to exactly half after the snap.
            if (end.Y > start.Y && end.X > start.X)
            {
                this.FrontEdge = this.BackEdge / 2;
                this.EdgeMidPoint += GeometryHelper.GetSnapOffset(helper, new esbb.Segment[] { new esbb.Segment(this.BackMidX, this.BackMidY) }, false, SnapSettings.Default);
                this.FrontEdge = this.BackEdge / 2;
            }
            else if (end.Y > start.Y && end.X <= start.X)
            {
                this.BackEdge = this.FrontEdge / 2;
                this.EdgeMidPoint += GeometryHelper.GetSnapOffset(helper, new esbb.Segment[] { new esbb.Segment(this.CornerPoints, this.BottomLeftHandle) }, false, SnapSettings.Default);
                this.BackEdge = this.FrontEdge / 2;
            }
            else if (end.X > start.X)
            {
                this.FrontEdge = this.BackEdge / 2;
                this.EdgeMidPoint += GeometryHelper.GetSnapOffset(helper, new esbb.Segment[] { new esbb.Segment(this.BackMidY, this.BackMidX) }, false, SnapSettings.Default);
                this.FrontEdge = this.BackEdge / 2;
            }
            else
            {
                this.BackEdge = this.FrontEdge / 2;
                this.EdgeMidPoint += GeometryHelper.GetSnapOffset(helper, new esbb.Segment[] { new esbb.Segment(this.BottomLeftHandle, this.CornerPoints) }, false, SnapSettings.Default);
                this.BackEdge = this.FrontEdge / 2;
            }

            // Restores the saved anchor corner so the edge changes do not move the shape away from
            // the line's start.
            this.SetAnchorCorner(start, end, pglRALPoint);

            // Example: Depth 10, BackEdge 6, FrontEdge 3 on a rightward line exceeds both edges,
            // so BackEdge becomes 10 and FrontEdge 5. Otherwise Depth is raised to the larger edge
            // while the anchor X is held.
            if (fitDepth)
            {
                if (this.Depth > this.FrontEdge && this.Depth > this.BackEdge)
                {
                    var pglRealCorner = this.GetAnchorCorner(start, end);
                    if (end.X > start.X)
                    {
                        this.BackEdge = Depth;
                        this.FrontEdge = this.BackEdge / 2;
                    }
                    else
                    {
                        this.FrontEdge = this.Depth;
                        this.BackEdge = this.FrontEdge / 2;
                    }

                    this.SetAnchorCorner(start, end, pglRealCorner);
                }
                else
                {
                    var dblBeta = this.GetAnchorX(start, end);
                    this.Depth = Math.Max(this.BackEdge, this.FrontEdge);
                    this.SetAnchorX(start, end, dblBeta);
                }
            }
        }

        /// <summary>
        /// The base properties are written first, then the RightAngleLeft flag is added under the
        /// same prefix.
        /// </summary>
        public override void WriteProperties(esbb.PropertyStore node, string prefix)
        {
            base.WriteProperties(node, prefix);

            esbb.SettingsExtensions.WriteValue(node, prefix, "RightAngleLeft", this.RightAngleLeft);
        }

        /// <summary>
        /// RightAngleLeft is read before the base properties and goes through its setter, which
        /// keeps Location. The base read then applies the stored geometry under the flag that was
        /// just set. The current value is passed in as well.
        /// </summary>
        protected override void ReadProperties(esbb.PropertyStore node, string prefix)
        {
            this.RightAngleLeft = esbb.SettingsExtensions.ReadValue(node, prefix, "RightAngleLeft", this.RightAngleLeft);

            base.ReadProperties(node, prefix);
        }

        /// <summary>
        /// These four methods give access to the base class bounds points, which this class hides
        /// with its own GetLeftX/GetLeftY/GetRightX/GetRightY overrides.
        /// </summary>
        public double GetTopEdgeX(ShapeBounds bounds)
        {
            return base.GetLeftX(bounds);
        }

        public double GetTopEdgeY(ShapeBounds bounds)
        {
            return base.GetLeftY(bounds);
        }

        public double GetBottomEdgeX(ShapeBounds bounds)
        {
            return base.GetRightX(bounds);
        }

        public double GetBottomEdgeY(ShapeBounds bounds)
        {
            return base.GetRightY(bounds);
        }

        /// <summary>
        /// The Top/Bottom anchors add an offset only when RightFactor is 1 (not flipped), and the
        /// Left/Right anchors only when LeftFactor is 1 (flipped). The inactive family returns the
        /// base edge value unchanged.
        /// </summary>
        public override double GetTopAnchorX(ShapeBounds bounds)
        {
            return GetTopEdgeX(bounds) + RightFactor * this.Orientation.Sin * GetPositionDepth(bounds);
        }

        public override double GetBottomAnchorX(ShapeBounds bounds)
        {
            return GetTopEdgeY(bounds) - RightFactor * this.Orientation.Cos * GetPositionDepth(bounds);
        }

        public override double GetLeftAnchorX(ShapeBounds bounds)
        {
            return GetTopEdgeX(bounds) - LeftFactor * this.Orientation.Sin * GetPositionDepth(bounds);
        }

        public override double GetRightAnchorX(ShapeBounds bounds)
        {
            return GetTopEdgeY(bounds) + LeftFactor * this.Orientation.Cos * GetPositionDepth(bounds);
        }

        /// <summary>
        /// The Y anchors follow the same factor pattern as the X anchors, but scale by
        /// GetPositionEdge instead of GetPositionDepth.
        /// </summary>
        public override double GetTopAnchorY(ShapeBounds bounds)
        {
            return GetBottomEdgeX(bounds) + RightFactor * this.Orientation.Sin * GetPositionEdge(bounds);
        }

        public override double GetBottomAnchorY(ShapeBounds bounds)
        {
            return GetBottomEdgeY(bounds) - RightFactor * this.Orientation.Cos * GetPositionEdge(bounds);
        }

        public override double GetLeftAnchorY(ShapeBounds bounds)
        {
            return GetBottomEdgeX(bounds) - LeftFactor * this.Orientation.Sin * GetPositionEdge(bounds);
        }

        public override double GetRightAnchorY(ShapeBounds bounds)
        {
            return GetBottomEdgeY(bounds) + LeftFactor * this.Orientation.Cos * GetPositionEdge(bounds);
        }

        /// <summary>
        /// Steps back from the position by half the depth, less StartDepth, along the orientation.
        /// With Orientation.Cos 1, PositionX 50, Depth 20 and StartDepth 5 the result is 50 - (10 -
        /// 5) = 45.
        /// </summary>
        public override double GetLeftX(ShapeBounds bounds)
        {
            return this.PositionX - this.Orientation.Cos * ((this.Depth / 2) - bounds.StartDepth);
        }

        public override double GetLeftY(ShapeBounds bounds)
        {
            return this.PositionY - this.Orientation.Sin * ((this.Depth / 2) - bounds.StartDepth);
        }

        /// <summary>
        /// Same as GetLeftX, but uses EndDepth, so the two methods bracket the depth range given by
        /// the bounds.
        /// </summary>
        public override double GetRightX(ShapeBounds bounds)
        {
            return this.PositionX - this.Orientation.Cos * ((this.Depth / 2) - bounds.EndDepth);
        }

        public override double GetRightY(ShapeBounds bounds)
        {
            return this.PositionY - this.Orientation.Sin * ((this.Depth / 2) - bounds.EndDepth);
        }

        /// <summary>
        /// Four points give the upper and lower outline at StartDepth and EndDepth, with offsets
        /// negated into the second coordinate. Take(3) yields points 0,1,2 and Skip(1).Take(3)
        /// yields 1,2,3, so the two segments are triangles sharing the edge between points 1 and 2.
        /// </summary>
        public override ICollection<s4ge.CurveSegment> BuildGroups(ShapeBounds bounds)
        {
            var colPoints = new List<s4co.Point3D>();

            colPoints.Add(new s4co.Point3D(bounds.StartDepth, -GetUpperOffset(bounds.StartDepth), bounds.StartHeight));
            colPoints.Add(new s4co.Point3D(bounds.StartDepth, -GetLowerOffset(bounds.StartDepth), bounds.StartHeight));
            colPoints.Add(new s4co.Point3D(bounds.EndDepth, -GetUpperOffset(bounds.EndDepth), bounds.EndHeight));
            colPoints.Add(new s4co.Point3D(bounds.EndDepth, -GetLowerOffset(bounds.EndDepth), bounds.EndHeight));

            return new List<s4ge.CurveSegment>() { new s4ge.CurveSegment(colPoints.Skip(1).Take(3)), new s4ge.CurveSegment(colPoints.Take(3)) };
        }

        /// <summary>
        /// Runs the base update first, then applies this class's visibility. CornerPoints is placed
        /// at the midpoint of the top-left and bottom-left corners, and BottomLeftHandle at the
        /// midpoint of the front and back corners.
        /// </summary>
        protected override void UpdateHandles()
        {
            base.UpdateHandles();

            HiddenFrontHandle.Visible = false;
            ActiveFrontHandle.Visible = true;
            HiddenBackHandle.Visible = false;
            ActiveBackHandle.Visible = true;
            this.CornerPoints.X = (this.TopLeftX + this.BottomLeftX) / 2d;
            this.CornerPoints.Y = (this.TopLeftY + this.BottomLeftY) / 2d;
            this.BottomLeftHandle.X = (this.FrontCornerX + this.BackCornerX) / 2d;
            this.BottomLeftHandle.Y = (this.FrontCornerY + this.BackCornerY) / 2d;
        }

        protected override void OnChildChanged(object sender, double x, double y, bool snap, GeometryHelper helper, s4fm.ProjectChangedStage stage)
        {
            // GUI-originated changes add no extra flag; any other stage adds Direction to the Size
            // flag sent in the notifications below.
            s4fm.AudienceZoneChangedTypes Types = stage == s4fm.ProjectChangedStage.FromGUI ? 0 : s4fm.AudienceZoneChangedTypes.Direction;
            // The NaN checks fill in the start-of-drag values only once. Values already recorded
            // from earlier moves in the same drag are kept.
            if (double.IsNaN(this.InitialDepth))
                this.InitialDepth = this.DepthCopy;
            if (double.IsNaN(this.FrontHandle))
                this.FrontHandle = BackEdge;
            if (double.IsNaN(this.BackHandle))
                this.BackHandle = FrontEdge;
            if (double.IsNaN(this.InitialPivotX))
                this.InitialPivotX = this.PivotX;
            if (double.IsNaN(this.InitialPivotY))
                this.InitialPivotY = this.PivotY;

            // A single undo snapshot is taken the first time a child changes and is reused while
            // it stays set.
            if (this.UndoSnapshot == null)
            {
                this.UndoSnapshot = this.Owner.CreateSnapshot(this);
            }

            if (this.BottomLeftHandle.IsDragging)
            {
                this.CornerPoints.Heading = new s4fm.Direction(this.Orientation.Degrees + 180d);
            }

            // Takes the pointer offset from the base left corner, turns it into the shape's frame
            // by subtracting the orientation and a quarter turn on the OrientationSign side, and
            // projects it. Adding dblResize leaves FrontEdge equal to dblLength * pglP2.Cos.
            if (sender == ActiveFrontHandle)
            {
                var dblYDif = y - TrapezoidLeftY;
                var dblXDif = x - TrapezoidLeftX;
                var pglP2 = new s4fm.Direction(dblYDif, dblXDif);
                pglP2.Subtract(this.Orientation);
                pglP2.Degrees -= OrientationSign * 90;
                var dblLength = Math.Sqrt(dblXDif * dblXDif + dblYDif * dblYDif);
                var dblResize = dblLength * pglP2.Cos - this.FrontEdge;
                this.FrontEdge += dblResize;

                // A snap direction along the Handle–Extra line, signed by OrientationSign, is
                // added to CornerPoints' angle. The result sets FrontEdge through SetFrontAngle,
                // so BackEdge stays fixed.
                var gbxDirection = GeometryHelper.GetSnapDirection(helper, new esbb.Segment[] { new esbb.Segment(new PointF((float)HandleX, (float)HandleY), new PointF((float)ExtraX, (float)ExtraY)) }, SnapSettings.Default);
                gbxDirection.Scale(OrientationSign);
                this.SetFrontAngle(this.CornerPoints.Radians + gbxDirection.Radians);
                // Example: 0.65 rad divided by 5° (about 0.0873 rad) is 7.45, which rounds to 7,
                // giving 35°.
                if (snap)
                {
                    // Round to 5° steps.
                    SetFrontAngle((5 * System.Math.PI / 180) * Math.Round(this.CornerPoints.Radians / ((5 * System.Math.PI / 180))));
                }

                this.NotifyChanged(ActiveFrontHandle.GetTarget(), s4fm.AudienceZoneChangedTypes.Size | Types, stage);
            }
            else if (sender == ActiveBackHandle)
            {
                var dblYDif = y - TrapezoidRightY;
                var dblXDif = x - TrapezoidRightX;
                var pglP2 = new s4fm.Direction(dblYDif, dblXDif);
                pglP2.Subtract(this.Orientation);
                pglP2.Degrees -= OrientationSign * 90;
                var dblLength = Math.Sqrt(dblXDif * dblXDif + dblYDif * dblYDif);
                var dblResize = dblLength * pglP2.Cos - this.BackEdge;
                this.BackEdge += dblResize;

                var gbxDirection = GeometryHelper.GetSnapDirection(helper, new esbb.Segment[] { new esbb.Segment(new PointF((float)HandleX, (float)HandleY), new PointF((float)ExtraX, (float)ExtraY)) }, SnapSettings.Default);
                gbxDirection.Scale(OrientationSign);
                this.SetBackAngle(this.CornerPoints.Radians + gbxDirection.Radians);

                if (snap)
                {
                    // Round to 5° steps.
                    SetBackAngle((5 * System.Math.PI / 180) * Math.Round(this.CornerPoints.Radians / ((5 * System.Math.PI / 180))));
                }

                this.NotifyChanged(ActiveBackHandle.GetTarget(), s4fm.AudienceZoneChangedTypes.Size | Types, stage);
            }
            else
            {
                // Any other handle is handled entirely by the base class.
                base.OnChildChanged(sender, x, y, snap, helper, stage);
            }
        }
      
        /// <summary>
        /// Picks the corner that FitToLine keeps fixed: the left one for a rightward line, the
        /// right one otherwise, including equal X.
        /// </summary>
        private double GetAnchorX(PointF start, PointF end)
        {
            return (end.X > start.X) ? TrapezoidLeftX : TrapezoidRightX;
        }

        /// <summary>
        /// Chooses one of four corner points by the line's quadrant. Equal X or Y coordinates fall
        /// into the else branches.
        /// </summary>
        private PointF GetAnchorCorner(PointF start, PointF end)
        {
            if (end.Y > start.Y)
            {
                if (end.X > start.X)
                {
                    return this.BackMidX;
                }
                else
                {
                    return this.CornerPoints;
                }
            }
            else
            {
                if (end.X > start.X)
                {
                    return this.BackMidY;
                }
                else
                {
                    return this.BottomLeftHandle;
                }
            }
        }

        /// <summary>
        /// Writes the value back into the same corner that GetAnchorX read for this start and end
        /// pair, so a get/set pair holds that coordinate.
        /// </summary>
        private void SetAnchorX(PointF start, PointF end, double value)
        {
            if (end.X > start.X)
            {
                TrapezoidLeftX = value;
            }
            else
            {
                TrapezoidRightX = value;
            }
        }

        /// <summary>
        /// Writes back into the same quadrant point that GetAnchorCorner reads for this start and
        /// end pair.
        /// </summary>
        private void SetAnchorCorner(PointF start, PointF end, PointF corner)
        {
            if (end.Y > start.Y)
            {
                if (end.X > start.X)
                {
                    this.BackMidX = corner;
                }
                else
                {
                    this.CornerPoints = corner;
                }
            }
            else
            {
                if (end.X > start.X)
                {
                    this.BackMidY = corner;
                }
                else
                {
                    this.BottomLeftHandle = corner;
                }
            }
        }

        /// <summary>
        /// Either a quarter of the edge sum or the smaller edge, whichever is less. Edges 4 and 8
        /// give min(3, 4) = 3; edges 1 and 11 give min(3, 1) = 1; a zero edge gives 0.
        /// </summary>
        private double GetInset()
        {
            return Math.Min((this.FrontEdge + BackEdge) / 4, Math.Min(FrontEdge, BackEdge));
        }

        /// <summary>
        /// Interpolates linearly from FrontEdge at depth 0 to BackEdge at Depth, then subtracts the
        /// inset. With FrontEdge 4, BackEdge 8, Depth 10 and depth 5: (20 + 40) / 10 - 3 = 3.
        /// </summary>
        private double GetSlopedOffset(double depth)
        {
            return ((this.FrontEdge * (this.Depth - depth) + this.BackEdge * depth) / this.Depth) - GetInset();
        }

        /// <summary>
        /// Unflipped, the upper side follows the slope and the lower side sits at the inset;
        /// flipping swaps them. BuildGroups negates both results.
        /// </summary>
        private double GetUpperOffset(double depth)
        {
            {
                return IsFlipped ? GetInset() : GetSlopedOffset(depth);
            }
        }

        private double GetLowerOffset(double depth)
        {
            {
                return IsFlipped ? -GetSlopedOffset(depth) : -GetInset();
            }
        }

        #endregion
    }
    #endregion
}
