/*
 * Models a circular sector whose center is X, Y, with a Radius, an Orientation for its bisecting
 * ray and a SweepAngle split evenly either side of that ray, so the start and end points sit at
 * Orientation minus and plus half the sweep. Four control handles (midpoint, start, end, radius)
 * are wired to OnHandleMoved, which reshapes the sector while a drag runs, and to OnDragFinished,
 * which replays the last position and clears the per-drag cache. GetHandles places the handles
 * through UpdateHandles. The outline path, triangulated curve segments, cut-line clips and
 * property bags are all derived from these same few values.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

#endregion

namespace Diagrams
{
    internal class ArcShape : PositionedShape
    {
        #region Properties

        #region Internal Properties

        /// <summary>
        /// Exposes the handle stored in bdiu, which OnHandleMoved treats as the radius handle.
        /// </summary>
        internal ControlHandle RadiusHandle { get { return bdiu; } }

        #endregion

        #endregion

        /// <summary>
        /// The cached drag values start as NaN or as fresh directions, so the first OnHandleMoved
        /// of a drag sees them as unset and records the starting state. ApplyDefaults runs before
        /// the handles are created, and every handle routes atrc to OnDragFinished and atrb to
        /// OnHandleMoved, which tell the handles apart by sender identity.
        /// </summary>
        public ArcShape() {
            CachedX = double.NaN;
            CachedY = double.NaN;
            CachedStartAngle = new s4fm.Direction(true);
            CachedEndAngle = new s4fm.Direction();
            CachedRadius = double.NaN;

            ApplyDefaults();

            tftw = new ControlHandle(0, 0, HandleStyle.moec, this, false);
            tftw.atrc += OnDragFinished;
            tftw.atrb += OnHandleMoved;
            EndHandle = new ControlHandle(0, 0, HandleStyle.moeb, this, false);
            EndHandle.atrc += OnDragFinished;
            EndHandle.atrb += OnHandleMoved;

            bdiu = new ControlHandle(HandleStyle.moeb, this, false);
            bdiu.atrc += OnDragFinished;
            bdiu.atrb += OnHandleMoved;

            StartHandle = new ControlHandle(HandleStyle.moeb, this, false);
            StartHandle.atrc += OnDragFinished;
            StartHandle.atrb += OnHandleMoved;
        }

        /// <summary>
        /// Orientation and Radius are assigned before MidpointX and MidpointY because those setters
        /// work X and Y back from both values. GetHandles then positions the handles for the
        /// finished geometry.
        /// </summary>
        public ArcShape(double x, double y, double depth, s4fm.Direction ori, s4fm.Direction sweep) : this()
        {
            this.Orientation = ori;
            SweepAngle = sweep;
            this.Radius = depth;
            this.MidpointX = x;
            this.MidpointY = y;
            GetHandles();
        }

        /// <summary>
        /// Floors the radius at 0.5, so setting 0.2 stores 0.5.
        /// </summary>
        public override double Radius {
            get => base.Radius;
            set => base.Radius = Math.Max(0.5, value);
        }

        /// <summary>
        /// The getter pulls the stored sweep down to bdje if it has grown past it. The setter
        /// clamps to the range from 5 to bdje degrees, so asking for 2 degrees stores 5.
        /// </summary>
        public virtual s4fm.Direction SweepAngle {
            get {
                if (bdiv.Degrees > bdje)
                    bdiv.Degrees = bdje;
                return bdiv;
            }
            set {
                value.IsUnwrapped = true;
                bdiv = new s4fm.Direction(Math.Max(Math.Min(bdje, value.Degrees), 5));
                bdiv.IsUnwrapped = true;
            }
        }

        #region Implemented Properties

        /// <summary>
        /// The midpoint sits half a radius along the orientation ray. With Radius 50 and
        /// Orientation 0 it is X + 25, and the setter inverts the same formula to recover X.
        /// </summary>
        protected override double MidpointX {
            get => X + Radius / 2 * Orientation.Cos;
            set => X = value - Radius / 2 * Orientation.Cos;
        }

        protected override double MidpointY {
            get => Y + Radius / 2 * Orientation.Sin;
            set => Y = value - Radius / 2 * Orientation.Sin;
        }

        /// <summary>
        /// Start lies on the circle at Orientation minus half the sweep, so Orientation 90 and
        /// sweep 60 put it at 60 degrees. Setting it translates the whole sector by the difference
        /// and leaves radius and angles unchanged, as every point setter here does.
        /// </summary>
        public virtual double StartPointX {
            get => X + Radius * Math.Cos(Orientation.Radians - SweepAngle.Radians / 2);
            set {
                double dx = value - StartPointX;
                X += dx;
            }
        }

        public virtual double StartPointY {
            get => Y + Radius * Math.Sin(Orientation.Radians - SweepAngle.Radians / 2);
            set {
                double dy = value - StartPointY;
                Y += dy;
            }
        }

        /// <summary>
        /// End lies at Orientation plus half the sweep, which is 120 degrees in the example above.
        /// </summary>
        public virtual double EndPointX {
            get => X + Radius * Math.Cos(Orientation.Radians + SweepAngle.Radians / 2);
            set {
                double dx = value - EndPointX;
                X += dx;
            }
        }

        public virtual double EndPointY {
            get => Y + Radius * Math.Sin(Orientation.Radians + SweepAngle.Radians / 2);
            set {
                double dy = value - EndPointY;
                Y += dy;
            }
        }

        /// <summary>
        /// The point where the bisecting ray meets the circle, used by the radius handle and
        /// RadiusLeader.
        /// </summary>
        public virtual double RadiusPointX {
            get => X + Radius * Orientation.Cos;
            set {
                double da = value - RadiusPointX;
                X += da;
            }
        }

        public virtual double RadiusPointY {
            get => Y + Radius * Orientation.Sin;
            set {
                double da = value - RadiusPointY;
                Y += da;
            }
        }

        public PointF StartPoint {
            get => new PointF((float)StartPointX, (float)StartPointY);
            set { StartPointX = value.X; StartPointY = value.Y; }
        }

        public PointF EndPoint {
            get => new PointF((float)EndPointX, (float)EndPointY);
            set { EndPointX = value.X; EndPointY = value.Y; }
        }

        public PointF RadiusPoint {
            get => new PointF((float)RadiusPointX, (float)RadiusPointY);
            set { RadiusPointX = value.X; RadiusPointY = value.Y; }
        }

        #region Origin_Angles

        /// <summary>
        /// Center, position and reference all alias X and Y, so the stored position is the arc's
        /// center. Bounds reports the radius point instead.
        /// </summary>
        public override double CenterX { get => X; set => X = value; }
        public override double CenterY { get => Y; set => Y = value; }
        public override double PositionX { get => X; set => X = value; }
        public override double PositionY { get => Y; set => Y = value; }
        public override double ReferenceX { get => X; set => X = value; }
        public override double ReferenceY { get => Y; set => Y = value; }
        public override double StartX { get => StartPointX; set => StartPointX = value; }
        public override double StartY { get => StartPointY; set => StartPointY = value; }
        public override double EndX { get => EndPointX; set => EndPointX = value; }
        public override double EndY { get => EndPointY; set => EndPointY = value; }
        public override double BoundsX { get => X + Radius * Orientation.Cos; protected set => X += value - BoundsX; }
        public override double BoundsY { get => Y + Radius * Orientation.Sin; protected set => Y += value - BoundsY; }
        #endregion

        /// <summary>
        /// Rays from the center to the start, end and radius points, used as snapping inputs during
        /// drags.
        /// </summary>
        public virtual esbb.Segment StartLeader => new esbb.Segment(CenterPoint, StartPoint);
        public virtual esbb.Segment EndLeader => new esbb.Segment(CenterPoint, EndPoint);
        public virtual esbb.Segment RadiusLeader => new esbb.Segment(CenterPoint, RadiusPoint);

        public virtual PointF[] KeyPoints => new[] { CenterPoint, StartPoint, EndPoint };
        protected override esbb.Segment[] LeaderSegments => new[] { StartLeader, EndLeader, RadiusLeader };

        #endregion

        /// <summary>
        /// A plain arc has no hole: InnerRadius reads 0 and writes are ignored, so
        /// GetGeometrySegments measures from the center.
        /// </summary>
        public virtual double InnerRadius { get => 0; set { } }

        protected double CachedX { get => bdiw; set => bdiw = value; }
        protected double CachedY { get => bdix; set => bdix = value; }
        protected s4fm.Direction CachedStartAngle { get => bdiy; set => bdiy = value; }
        protected s4fm.Direction CachedEndAngle { get => bdiz; set => bdiz = value; }
        protected double CachedRadius { get => bdja; set => bdja = value; }
        internal ControlHandle EndHandle { get => bdjb; private set => bdjb = value; }
        internal ControlHandle StartHandle { get => bdjc; private set => bdjc = value; }

        #region Public Methods

        /// <summary>
        /// Triangulates the sector band between bounds.ydlp and bounds.ydlr into slices of at most
        /// pi/200 radians. A 5 degree sweep is 0.0873 rad, which gives ceil(5.56) = 6 slices.
        /// </summary>
        public override ICollection<s4ge.CurveSegment> GetGeometrySegments(ShapeBounds bounds) {

            var points = new List<s4co.Point2D>();
            double inner_radius = InnerRadius;
            points.Add(new s4co.Point2D(inner_radius + bounds.ydlp, bounds.ydlq));
            points.Add(new s4co.Point2D(inner_radius + bounds.ydlr, bounds.ydls));
            var sweep = SweepAngle.Radians;
            var segments = (int)Math.Ceiling(sweep / (Math.PI / 200));
            var segment = sweep / segments;
            var result = new List<s4ge.CurveSegment>(segments);

            for (int i = 0; i < segments; i++) {
                // Each slice runs between two offsets measured from the bisector, starting at
                // -sweep/2.
                var clockwise_offsets = new List<double> { -sweep / 2 + i * segment, -sweep / 2 + (i + 1) * segment };
                // The query yields four points in the order inner/first-offset,
                // inner/second-offset, outer/first-offset, outer/second-offset, and is evaluated
                // afresh by each Skip or Take.
                var parametrization =
                    from p in points
                    from offset in clockwise_offsets
                    let x = p[0] * Math.Cos(offset) - inner_radius
                    let y = p[0] * Math.Sin(offset)
                    select new s4co.Point3D(x, y, p[1]);
                // Skip(1).Take(3) forms the triangle of inner/second, outer/first and
                // outer/second. The second triangle, Take(3), is added only when the inner
                // distance is positive, because at zero it would collapse to a line.
                result.Add(new s4ge.CurveSegment(parametrization.Skip(1).Take(3)));
                if (points[0][0] > 0) {
                    result.Add(new s4ge.CurveSegment(parametrization.Take(3)));
                }
            }

            return result;
        }

        public override string GetKindName() => "Arc";

        /// <summary>
        /// Passes the midpoint rather than X and Y because the constructor sets position through
        /// MidpointX and MidpointY. Orientation and sweep are cloned before being handed over.
        /// </summary>
        public override object Clone()
        {
            var result = new ArcShape(
                MidpointX,
                MidpointY,
                Radius,
                Orientation.Clone(),
                SweepAngle.Clone());
            Collection.pey(result);
            return result;
        }

        /// <summary>
        /// Builds three parallel groups under the same keys: "Properties" holds the values,
        /// "Labels" holds the display names and "Units" holds the unit text. Radius is stored under
        /// the key Depth.
        /// </summary>
        public esbb.PropertyStore BuildPropertyBag() {
            var result = new esbb.PropertyStore();

            string qualifier;
            qualifier = "Properties";
            result.vqsm(qualifier + ".Depth", Radius);
            result.vqsm(qualifier + ".SweepAngle", SweepAngle.Degrees);
            result.vqsm(qualifier + ".Orientation", Orientation.Degrees);
            result.vqsm(qualifier + ".X", X);
            result.vqsm(qualifier + ".Y", Y);
            result.vqsm(qualifier + ".Label", Label);

            qualifier = "Labels";
            result.vqsm(qualifier + ".Depth", "Depth");
            result.vqsm(qualifier + ".SweepAngle", "SweepAngle");
            result.vqsm(qualifier + ".Orientation", "Orientation");
            result.vqsm(qualifier + ".X", "X");
            result.vqsm(qualifier + ".Y", "Y");
            result.vqsm(qualifier + ".Label", "Label");
            qualifier = "Units";
            result.vqsm(qualifier + ".Depth", "m");
            result.vqsm(qualifier + ".SweepAngle", "degree");
            result.vqsm(qualifier + ".Orientation", "degree");
            result.vqsm(qualifier + ".X", "m");
            result.vqsm(qualifier + ".Y", "m");
            result.vqsm(qualifier + ".Label", "");

            return result;
        }

        #region Handles
        /// <summary>
        /// CollectHandles gathers the handles and UpdateHandles then moves them onto the current
        /// geometry, so callers receive handles already in place.
        /// </summary>
        public override List<ControlHandle> GetHandles() {
            var result = this.CollectHandles();
            
            UpdateHandles();

            return result;
        }

        /// <summary>
        /// Draws a line from the center to the start point, then an arc on the circle's bounding
        /// square from Orientation - sweep/2 through the sweep. CloseFigure adds the closing line
        /// back to the center, giving a pie wedge. The sweep is read from the bdiv field directly.
        /// </summary>
        public override GraphicsPath BuildOutlinePath() {
            GraphicsPath table_gp = new GraphicsPath();

            table_gp.AddLine(CenterPoint, new PointF((float)StartX, (float)StartY));
            table_gp.AddArc(
                (float)(X - base.Radius),
                (float)(Y - base.Radius),
                2f * (float)base.Radius,
                2f * (float)base.Radius,
                (float)Orientation.Degrees - (float)bdiv.Degrees / 2f,
                (float)bdiv.Degrees);
            table_gp.CloseFigure();
            return table_gp;
        }
        #endregion

        /// <summary>
        /// Collects the points where the cut line crosses the arc, then adds its crossings with the
        /// two straight edges. NaN coordinates from gieb mean there is no crossing.
        /// </summary>
        public override List<GraphicsPath> GetClippedPaths(double cutX, double cutY, s4fm.Direction cutDirection) {

            var points = global::GeometryHelper.gieb(
                cutX, cutY, cutDirection,
                X, Y, Radius,
                new s4fm.Direction(Orientation.Degrees - SweepAngle.Degrees / 2),
                SweepAngle);

            var citadel_1 = global::GeometryHelper.gieb(cutX, cutY, cutDirection, X, Y, StartPointX, StartPointY);
            if (!float.IsNaN(citadel_1.X) && !float.IsNaN(citadel_1.Y))
                points.Add(citadel_1);
            // Both edges meet at the center, so a cut through the center returns the same point
            // twice. The end-edge point is kept only if no start-edge point was added or if it
            // differs from that point by more than 0.001 in X or Y.
            var citadel_2 = global::GeometryHelper.gieb(cutX, cutY, cutDirection, X, Y, EndPointX, EndPointY);
            if (!float.IsNaN(citadel_2.X) && !float.IsNaN(citadel_2.Y)
                && (!(points.Count != 0 && !float.IsNaN(citadel_1.X) && !float.IsNaN(citadel_1.Y))
                    || Math.Abs(citadel_1.X - citadel_2.X) > 0.001 || Math.Abs(citadel_1.Y - citadel_2.Y) > 0.001))
                points.Add(citadel_2);

            // When nothing is crossed the result is an empty list.
            if (points.Count == 0)
                return new List<GraphicsPath>();

            // An odd count has its last point repeated so that the points can be paired. After
            // sorting with PointOrdering, each consecutive pair becomes one line path.
            if (points.Count % 2 > 0)
                points.Add(points[points.Count - 1]);
            points.Sort(s4ge.PointOrdering.Compare);

            var tail = new List<GraphicsPath>();
            for (int i = 0; i < points.Count; i += 2) {
                var hill = new GraphicsPath();
                // Each endpoint of a pair goes through a further gieb call with the cut line
                // before the segment is drawn.
                var pbot = global::GeometryHelper.gieb(points[i].X, points[i].Y, 0, cutX, cutY, cutDirection);
                var ptop = global::GeometryHelper.gieb(points[i + 1].X, points[i + 1].Y, 0, cutX, cutY, cutDirection);
                hill.AddLine(pbot.X, pbot.Y, ptop.X, ptop.Y);
                tail.Add(hill);
            }

            return tail;
        }

        #region Protected Methods

        /// <summary>
        /// Reads the radius under ".Radius", passing the current value alongside the key. Assigning
        /// base.Radius skips the 0.5 floor of this class's Radius setter, but the sweep still goes
        /// through the SweepAngle clamp.
        /// </summary>
        protected override void ReadProperties(esbb.PropertyStore node, string prefix) {
            base.Radius = node.vqse(prefix + ".Radius", Radius);
            SweepAngle = new s4fm.Direction(node.vqse(prefix + ".SweepAngle", SweepAngle.Degrees));
        }
        #endregion

        /// <summary>
        /// Writes the base properties first, then radius and sweep in degrees under the same keys
        /// ReadProperties reads.
        /// </summary>
        public override void WriteProperties(esbb.PropertyStore node, string prefix)
        {
            base.WriteProperties(node, prefix);
            node.vqsm(prefix + ".Radius", Radius);
            node.vqsm(prefix + ".SweepAngle", SweepAngle.Degrees);
        }

        /// <summary>
        /// Sets a 50 radius and the default sweep, which the setter clamps into the 5 to bdje
        /// range.
        /// </summary>
        protected override void ApplyDefaults() {
            base.ApplyDefaults();
            SweepAngle = s4fm.Direction.Default;
            Radius = 50;
        }

        /// <summary>
        /// The press point becomes the center. The distance to the release point sets Thickness,
        /// and the direction from press to release sets Orientation. Both orientation and radius
        /// then take correction deltas from GeometryHelper based on the leader segments.
        /// </summary>
        public override void SetFromDrag(PointF start, PointF end, GeometryHelper helper, bool snap) {
            CenterX = start.X;
            CenterY = start.Y;
            double dx = end.X - start.X;
            double dy = end.Y - start.Y;
            Thickness = Math.Sqrt(dx * dx + dy * dy);
            Orientation = new s4fm.Direction(dy, dx);
            Orientation.Add(GeometryHelper.pgd(helper, LeaderSegments, SnapSettings.fbne));
            Radius += GeometryHelper.mlbv(helper, new[] { StartLeader, EndLeader, RadiusLeader }, true, SnapSettings.fbne);
        }

        /// <summary>
        /// These repeat the start, end and radial point formulas, but take the radius from bounds:
        /// ydlp for the inner variants and ydlr for the Outer ones.
        /// </summary>
        public override double ComputeStartX(ShapeBounds bounds) => X + bounds.ydlp * Math.Cos(Orientation.Radians - SweepAngle.Radians / 2);
        public override double ComputeStartY(ShapeBounds bounds) => Y + bounds.ydlp * Math.Sin(Orientation.Radians - SweepAngle.Radians / 2);
        public override double ComputeEndX(ShapeBounds bounds) => X + bounds.ydlp * Math.Cos(Orientation.Radians + SweepAngle.Radians / 2);
        public override double ComputeEndY(ShapeBounds bounds) => Y + bounds.ydlp * Math.Sin(Orientation.Radians + SweepAngle.Radians / 2);
        public override double ComputeStartXOuter(ShapeBounds bounds) => X + bounds.ydlr * Math.Cos(Orientation.Radians - SweepAngle.Radians / 2);
        public override double ComputeStartYOuter(ShapeBounds bounds) => Y + bounds.ydlr * Math.Sin(Orientation.Radians - SweepAngle.Radians / 2);
        public override double ComputeEndXOuter(ShapeBounds bounds) => X + bounds.ydlr * Math.Cos(Orientation.Radians + SweepAngle.Radians / 2);
        public override double ComputeEndYOuter(ShapeBounds bounds) => Y + bounds.ydlr * Math.Sin(Orientation.Radians + SweepAngle.Radians / 2);
        public override double ComputeRadialX(ShapeBounds bounds) => X + bounds.ydlp * Orientation.Cos;
        public override double ComputeRadialY(ShapeBounds bounds) => Y + bounds.ydlp * Orientation.Sin;
        public override double ComputeRadialXOuter(ShapeBounds bounds) => X + bounds.ydlr * Orientation.Cos;
        public override double ComputeRadialYOuter(ShapeBounds bounds) => Y + bounds.ydlr * Orientation.Sin;

        /// <summary>
        /// Puts each handle on its point. The start and end handle angles are turned 90 degrees off
        /// their rays in opposite directions: with Orientation 90 and sweep 60 the start angle is
        /// -30 and the end angle is 210. The radius handle points along the orientation.
        /// </summary>
        protected override void UpdateHandles()
        {
            base.UpdateHandles();
            tftw.X = MidpointX;
            tftw.Y = MidpointY;
            tftw.fofl = false;
            StartHandle.X = StartPointX;
            StartHandle.Y = StartPointY;
            StartHandle.fofm = true;
            StartHandle.Angle.Degrees = Orientation.Degrees - SweepAngle.Degrees / 2 - 90;
            EndHandle.X = EndPointX;
            EndHandle.Y = EndPointY;
            EndHandle.fofm = true;
            EndHandle.Angle.Degrees = Orientation.Degrees + SweepAngle.Degrees / 2 + 90;
            bdiu.X = RadiusPointX;
            bdiu.Y = RadiusPointY;
            bdiu.fofm = true;
            bdiu.Angle.Degrees = Orientation.Degrees;
        }

        #region Handle Events

        /// <summary>
        /// Stages other than FinishedDragging add the Other flag to each reported change. On the
        /// first move of a drag, bdjp and the cached position, sweep, orientation and radius are
        /// captured once and kept until OnDragFinished clears them.
        /// </summary>
        protected override void OnHandleMoved(object sender, double x, double y, bool snap, GeometryHelper helper, BRASATRA.Focus.Model.ProjectChangedStage stage) {
            BRASATRA.Focus.Model.AudienceZoneChangedTypes which_change = stage == BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging
                ? BRASATRA.Focus.Model.AudienceZoneChangedTypes.None
                : BRASATRA.Focus.Model.AudienceZoneChangedTypes.Other;
            if (sender == null)
                return;
            if (bdjp == null)
                bdjp = Collection.tvav(this);
            if (Double.IsNaN(CachedX))
                CachedX = X;
            if (Double.IsNaN(CachedY))
                CachedY = Y;
            if (CachedStartAngle.IsEmpty)
                CachedStartAngle = SweepAngle.Clone();
            if (CachedEndAngle.IsEmpty)
                CachedEndAngle = Orientation.Clone();
            if (Double.IsNaN(CachedRadius))
                CachedRadius = Radius;
            // The midpoint handle moves the whole sector and X receives a snap correction. With
            // snap on, the move from the cached start is held to horizontal, vertical or diagonal.
            // A move of (10, 8) gives atan2 0.675 / 0.785, which rounds to 1, an odd value, so
            // both offsets become 10. A move of (10, 2) rounds to 0 and keeps only X.
            if (sender == tftw) {
                MidpointX = x;
                MidpointY = y;
                X = GeometryHelper.mlbv(X, helper, KeyPoints, LeaderSegments, SnapSettings.fbne);
                if (snap) {
                    if (Math.Round(Math.Atan2(Y - CachedY, X - CachedX) / (Math.PI / 4)) % 2 != 0) {
                        Y = CachedY + Math.Sign(Y - CachedY) * Math.Max(Math.Abs(Y - CachedY), Math.Abs(X - CachedX));
                        X = CachedX + Math.Sign(X - CachedX) * Math.Max(Math.Abs(Y - CachedY), Math.Abs(X - CachedX));
                    }
                    else if (Math.Abs(X - CachedX) > Math.Abs(Y - CachedY))
                        Y = CachedY;
                    else
                        X = CachedX;
                }
                wdbs(tftw.ejas(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Position | which_change, stage);
            } else if (sender == EndHandle) {
                var angle = new s4fm.Direction(y - Y, x - X);
                if (snap)
                    angle.Degrees = Math.Round(angle.Degrees / 15) * 15;
                var delta_ori = new s4fm.Direction(angle.Degrees - Orientation.Degrees - SweepAngle.Degrees / 2, true);
                var old_sweep = SweepAngle.Clone();
                SweepAngle.Add(delta_ori);
                Orientation.Degrees -= (old_sweep.Degrees - SweepAngle.Degrees) / 2;
                old_sweep.Degrees = SweepAngle.Degrees;
                // Without snap, the sweep gets the GeometryHelper correction for EndLeader.
                // old_sweep was reset first so that the second orientation step compensates only
                // for this correction.
                if (!snap)
                    SweepAngle.Add(GeometryHelper.pgd(helper, new[] { EndLeader }, SnapSettings.fbne));
                Orientation.Degrees -= (old_sweep.Degrees - SweepAngle.Degrees) / 2;
                wdbs(EndHandle.ejas(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | which_change, stage);
                wdbs(PositionedShape.yrmj.lklr);
            } else if (sender == StartHandle) {
                var angle = new s4fm.Direction(y - Y, x - X);
                if (snap)
                    angle.Degrees = Math.Round(angle.Degrees / 15) * 15;
                var delta_ori = new s4fm.Direction(angle.Degrees - Orientation.Degrees + SweepAngle.Degrees / 2);
                var old_sweep = SweepAngle.Clone();
                SweepAngle.Subtract(delta_ori);
                Orientation.Degrees += (old_sweep.Degrees - SweepAngle.Degrees) / 2;
                old_sweep.Degrees = SweepAngle.Degrees;
                if (!snap)
                    SweepAngle.Subtract(GeometryHelper.pgd(helper, new[] { StartLeader }, SnapSettings.fbne));
                Orientation.Degrees += (old_sweep.Degrees - SweepAngle.Degrees) / 2;
                wdbs(StartHandle.ejas(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | which_change, stage);
                wdbs(PositionedShape.yrmj.lklr);
            } else if (sender == bdiu)
            {
                Radius = Math.Sqrt((x - X) * (x - X) + (y - Y) * (y - Y));
                Radius += GeometryHelper.mlbv(helper, new[] { StartLeader, EndLeader, RadiusLeader }, true, SnapSettings.fbne);
                if (this is AnnulusShape b)
                {
                    if (Double.IsNaN(b.SavedInnerRadius))
                        b.SavedInnerRadius = InnerRadius;
                    if (snap)
                        InnerRadius = b.SavedInnerRadius + (Radius - CachedRadius);
                    else
                        InnerRadius = b.SavedInnerRadius;
                }
                wdbs(bdiu.ejas(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | which_change, stage);
            }
            else
                base.OnHandleMoved(sender, x, y, snap, helper, stage);
        }

        /// <summary>
        /// Only a drag that actually started, with CachedX set, replays the final position: first
        /// as StoppedDragging, then Collection.tvav(this, false), then FinishedDragging. Resetting
        /// the caches afterwards lets the next drag capture a fresh starting state.
        /// </summary>
        protected override void OnDragFinished(object sender, double x, double y, bool snap, GeometryHelper helper) {
            if (!Double.IsNaN(CachedX)) {
                OnHandleMoved(sender, x, y, snap, helper, BRASATRA.Focus.Model.ProjectChangedStage.StoppedDragging);
                Collection.tvav(this, false);
                OnHandleMoved(sender, x, y, snap, helper, BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging);
            }
            bdjp = null;
            CachedX = Double.NaN;
            CachedY = Double.NaN;
            CachedRadius = Double.NaN;
            CachedStartAngle = new s4fm.Direction();
            CachedEndAngle = new s4fm.Direction();

            if (this is AnnulusShape b)
                b.SavedInnerRadius = Double.NaN;
        }

        #endregion
        #endregion

        /// <summary>
        /// Appends the midpoint, end, radius and start handles after the base handles, in that
        /// order.
        /// </summary>
        internal override List<ControlHandle> CollectHandles() {
            var result = base.CollectHandles();
            result.Add(tftw);
            result.Add(EndHandle);
            result.Add(bdiu);
            result.Add(StartHandle);
            return result;
        }
    }
}
