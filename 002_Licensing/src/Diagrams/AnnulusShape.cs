/*
 * Models a ring sector (a band between an inner and an outer radius) as an ArcShape. It stores
 * only the inner radius and derives every inner-edge point from OriginX/OriginY, Orientation (the
 * bisector) and SweepAngle. All the position-like setters shift the origin by the difference
 * between the wanted and the current value, so they move the shape without resizing it.
 * GetClippedPaths collects the crossings of a line with the shape, and linesExtension keeps the
 * spans whose midpoint IsCovered reports inside. Dragging the extra inner-radius handle passes
 * through OnHandleMoved, which caches drag-start values once, and then into DragInnerRadius.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Persistence2;
using Geometry;
using BRASATRA.Focus.Model;

namespace Diagrams
{
    internal sealed class AnnulusShape : ArcShape
    {
        /// <summary>
        /// Backing value for InnerRadius. ApplyDefaults, the second constructor and ReadProperties
        /// write it directly, which skips the setter's clamp and change notification.
        /// </summary>
        private double _radiusInner;

        public AnnulusShape()
        {
            // NaN means no drag-start value has been captured yet; OnHandleMoved fills it on the
            // first move.
            SavedInnerRadius = double.NaN;
            ApplyDefaults();
            // Extra handle for the inner radius; CollectHandles adds it to the base handles and
            // UpdateHandles places it.
            InnerRadiusHandle = new ControlHandle(0, 0, HandleStyle.Radial, this, false);
            InnerRadiusHandle.Dropped += new HandleDropHandler(OnDragFinished);
            InnerRadiusHandle.Dragged += new HandleDragHandler(OnHandleMoved);
        }

        public AnnulusShape(
            double x,
            double y,
            double r,
            Direction startAng,
            Direction arcLength,
            double innerRadius
        )
            : this()
        {
            Orientation = startAng;
            // Cleared before Radius is set so the Radius setter's lower bound (InnerRadius + 0.5)
            // uses 0 instead of the default 20. InnerRadius is set afterwards and is clamped
            // against the new outer radius.
            _radiusInner = 0;
            Radius = r;
            SweepAngle = arcLength;
            InnerRadius = innerRadius;
            // Set last because the midpoint depends on the radii and angles; the setter shifts the
            // origin so the computed midpoint lands on (x, y).
            MidpointX = x;
            MidpointY = y;
            GetHandles();
        }

        public override double InnerRadius
        {
            get => _radiusInner;

            set
            {
                // Keeps the value between 0.5 and Radius - 0.5. With Radius 30, a value of 40
                // becomes 29.5 and a value of 0 becomes 0.5. When Radius is below 1, the upper
                // bound wins.
                _radiusInner = Math.Min(Math.Max(0.5, value), Radius - 0.5);
                RaiseChanged(ChangeFlags.Geometry);
            }
        }

        public override double Radius
        {
            get => base.Radius;

            // Keeps the outer radius at least 0.5 beyond the inner one; with InnerRadius 20, a
            // value of 10 becomes 20.5.
            set => base.Radius = Math.Max(InnerRadius + 0.5, value);
        }

        public override double Thickness
        {
            get => Radius - InnerRadius;

            // Changes only the outer radius, so the value still passes through the Radius clamp.
            set => Radius = InnerRadius + value;
        }

        protected override double MidpointX
        {
            // Average of the inner bisector point and RadiusPointX. Setting it moves the origin by
            // the difference and leaves radii and angles unchanged.
            get => (AreaEdgeAx + RadiusPointX) / 2;

            set
            {
                var d = value - MidpointX;
                OriginX += d;
            }
        }

        protected override double MidpointY
        {
            get => (AreaEdgeAy + RadiusPointY) / 2;

            set
            {
                var d = value - MidpointY;
                OriginY += d;
            }
        }

        public double CircleEdgeAX
        {
            // Start of the inner arc, at angle Orientation - SweepAngle/2. With origin (100,100),
            // InnerRadius 20, Orientation 0 and SweepAngle 90 degrees, this is about (114.14,
            // 85.86).
            get => OriginX + InnerRadius * Math.Cos(Orientation.Rad - SweepAngle.Rad / 2);

            // Like every edge setter here, moves the whole shape by the difference rather than
            // changing a radius or an angle.
            set
            {
                var d = value - CircleEdgeAX;
                OriginX += d;
            }
        }

        public double CircleEdgeAY
        {
            get => OriginY + InnerRadius * Math.Sin(Orientation.Rad - SweepAngle.Rad / 2);

            set
            {
                var d = value - CircleEdgeAY;
                OriginY += d;
            }
        }

        public double CircleEdgeCx
        {
            // End of the inner arc, at Orientation + SweepAngle/2; in the example above it is
            // about (114.14, 114.14).
            get => OriginX + InnerRadius * Math.Cos(Orientation.Rad + SweepAngle.Rad / 2);

            set
            {
                var d = value - CircleEdgeCx;
                OriginX += d;
            }
        }

        public double CircleEdgeCy
        {
            get => OriginY + InnerRadius * Math.Sin(Orientation.Rad + SweepAngle.Rad / 2);

            set
            {
                var d = value - CircleEdgeCy;
                OriginY += d;
            }
        }

        public double AreaEdgeAx
        {
            // Point of the inner arc on the bisector. It also serves as CenterX, feeds MidpointX
            // and positions the inner handle.
            get => OriginX + InnerRadius * Orientation.VectorX;

            set
            {
                var d = value - AreaEdgeAx;
                OriginX += d;
            }
        }

        public double AreaEdgeAy
        {
            get => OriginY + InnerRadius * Orientation.VectorY;

            set
            {
                var d = value - AreaEdgeAy;
                OriginY += d;
            }
        }

        public override double CenterX
        {
            get => AreaEdgeAx;

            set => AreaEdgeAx = value;
        }

        public override double CenterY
        {
            get => AreaEdgeAy;

            set => AreaEdgeAy = value;
        }

        public PointF CircleEdgeA
        {
            get => new PointF((float)CircleEdgeAX, (float)CircleEdgeAY);
            set
            {
                CircleEdgeAX = value.X;
                CircleEdgeAY = value.Y;
            }
        }

        public PointF CircleEdgeC
        {
            get => new PointF((float)CircleEdgeCx, (float)CircleEdgeCy);
            set
            {
                CircleEdgeCx = value.X;
                CircleEdgeCy = value.Y;
            }
        }

        public PointF AreaEdgeA
        {
            get => new PointF((float)AreaEdgeAx, (float)AreaEdgeAy);
            set
            {
                AreaEdgeAx = value.X;
                AreaEdgeAy = value.Y;
            }
        }

        public override double PositionX
        {
            // Position and Reference map to the inner arc's start and end, so setting either moves
            // the shape until that inner corner sits on the given value.
            get => CircleEdgeAX;
            set => CircleEdgeAX = value;
        }

        public override double PositionY
        {
            get => CircleEdgeAY;
            set => CircleEdgeAY = value;
        }

        public override double ReferenceX
        {
            get => CircleEdgeCx;
            set => CircleEdgeCx = value;
        }

        public override double ReferenceY
        {
            get => CircleEdgeCy;
            set => CircleEdgeCy = value;
        }

        /// <summary>
        /// Each straight side runs from an inner arc end out to OuterStart or OuterEnd.
        /// </summary>
        public override LineSegment StartEdge => new LineSegment(CircleEdgeA, OuterStart);
        public override LineSegment EndEdge => new LineSegment(CircleEdgeC, OuterEnd);

        /// <summary>
        /// Outline order is inner start, outer start, outer end, and then inner end.
        /// </summary>
        public override PointF[] OutlinePoints => new[]
        {
            CircleEdgeA, OuterStart, OuterEnd, CircleEdgeC
        };

        internal ControlHandle InnerRadiusHandle { get; private set; }

        /// <summary>
        /// Inner radius at the start of an inner-handle drag; DragInnerRadius measures the
        /// outer-radius change from it.
        /// </summary>
        internal double SavedInnerRadius { get; set; }

        public override string GetKindName() => "Annulus";

        public override object Clone()
        {
            // Rebuilds the copy from the midpoint, which the constructor applies after setting the
            // radii, and passes GetCopy results instead of the same Direction objects.
            var output = new AnnulusShape(MidpointX, MidpointY, Radius, Orientation.GetCopy(), SweepAngle.GetCopy(), InnerRadius);
            Owner.AttachClone(output);
            return output;
        }

        public override GraphicsPath BuildOutlinePath()
        {
            var r = new GraphicsPath();

            // Draws the inner arc backwards, from Orientation + SweepAngle/2 with a negative
            // sweep, so it ends at the inner start (PositionX, PositionY). For example,
            // Orientation 0 and SweepAngle 90 draws from 45 to -45 degrees.
            r.AddArc((float)(OriginX - _radiusInner), (float)(OriginY - _radiusInner), 2 * (float)_radiusInner, 2 * (float)_radiusInner, (float)(Orientation.Degrees + (float)SweepAngle.Degrees / 2), (float)(-SweepAngle.Degrees));
            // Joins the inner start to the outer start. The outer arc then runs forward from
            // Orientation - SweepAngle/2, and CloseFigure adds the side from the outer end back to
            // the inner end.
            r.AddLine((float)PositionX, (float)PositionY, (float)StartX, (float)StartY);
            r.AddArc((float)(OriginX - base.Radius), (float)(OriginY - base.Radius), 2 * (float)base.Radius, 2 * (float)base.Radius, (float)Orientation.Degrees - (float)SweepAngle.Degrees / 2, (float)SweepAngle.Degrees);
            r.CloseFigure();

            return r;
        }

        public override List<GraphicsPath> GetClippedPaths(double xa, double ya, Direction grad)
        {
            // Crossings of the line through (xa, ya) with direction grad against the outer and
            // inner arcs. The inner crossings are appended to the same list object as the outer
            // ones.
            var outer = GeometryHelper.FindEdge(xa, ya, grad, OriginX, OriginY, Radius, new Direction(Orientation.Rad - SweepAngle.Rad / 2), SweepAngle);
            var inner = GeometryHelper.FindEdge(xa, ya, grad, OriginX, OriginY, InnerRadius, new Direction(Orientation.Rad - SweepAngle.Rad / 2), SweepAngle);
            var bFound = outer;
            foreach (var f in inner)
            {
                bFound.Add(f);
            }
            // When a straight side has no crossing, the result is a point with NaN coordinates, so
            // it is skipped.
            var a = GeometryHelper.FindEdge(xa, ya, grad, CircleEdgeAX, CircleEdgeAY, StartPointX, StartPointY);
            if (!float.IsNaN(a.X) && !float.IsNaN(a.Y))
            {
                bFound.Add(a);
            }

            var b = GeometryHelper.FindEdge(xa, ya, grad, CircleEdgeCx, CircleEdgeCy, EndPointX, EndPointY);
            if (!float.IsNaN(b.X) && !float.IsNaN(b.Y))
            {
                // A second side crossing equal to the first is not added again.
                if (bFound.Count == 0 || a != b)
                {
                    bFound.Add(b);
                }
            }

            var output = new List<GraphicsPath>();
            if (bFound.Count == 0)
            {
                return output;
            }

            // An odd count duplicates the last crossing so the sorted points pair up completely.
            if (bFound.Count % 2 > 0)
            {
                bFound.Add(bFound[bFound.Count - 1]);
            }

            bFound.Sort(PointFComparer.Compare);

            linesExtension(xa, ya, grad, bFound, output);

            return output;
        }

        /// <summary>
        /// Walks the sorted crossings pairwise, and the midpoint of each pair decides coverage.
        /// Each endpoint is passed through FindEdge against the clipping line before it is used.
        /// </summary>
        private void linesExtension(double xa, double ya, Direction grad, IList<PointF> pP, IList<GraphicsPath> output)
        {
            var previousCovered = true;
            for (var i = 1; i < pP.Count; i++)
            {
                if (IsCovered((pP[i].X + pP[i - 1].X) / 2, (pP[i].Y + pP[i - 1].Y) / 2))
                {
                    output.Add(new GraphicsPath());
                    var ip = GeometryHelper.FindEdge(pP[i - 1].X, pP[i - 1].Y, 0, xa, ya, grad);
                    var ip2 = GeometryHelper.FindEdge(pP[i].X, pP[i].Y, 0, xa, ya, grad);

                    output[output.Count - 1]
                        .AddLine(ip.X, ip.Y, ip2.X, ip2.Y);
                    previousCovered = true;
                }
                else
                {
                    // A second uncovered gap in a row emits a zero-length path at its start point,
                    // and a final uncovered gap marks its end point. Because previousCovered
                    // starts true, a leading gap marks nothing. For example, spans that are
                    // covered, uncovered, uncovered over p0..p3 give the line p0-p1 and points at
                    // p2 and p3.
                    if (!previousCovered)
                    {
                        output.Add(new GraphicsPath());
                        var ip = GeometryHelper.FindEdge(pP[i - 1].X, pP[i - 1].Y, 0, xa, ya, grad);
                        output[output.Count - 1]
                            .AddLine(ip.X, ip.Y, ip.X, ip.Y);
                    }

                    if (i == pP.Count - 1)
                    {
                        output.Add(new GraphicsPath());
                        var ip = GeometryHelper.FindEdge(pP[i].X, pP[i].Y, 0, xa, ya, grad);
                        output[output.Count - 1]
                            .AddLine(ip.X, ip.Y, ip.X, ip.Y);
                    }
                    previousCovered = false;
                }
            }
        }

        private bool IsCovered(double x, double y)
        {
            var dx = x - OriginX;
            var dy = y - OriginY;
            var distance = Math.Sqrt(dx * dx + dy * dy);
            var angle = Math.Atan2(dy, dx);
            // Orders the bounds so that from is at most to, whatever the sign of the sweep.
            var from = SweepAngle.Rad >= 0 ? Orientation.Rad - SweepAngle.Rad / 2 : Orientation.Rad + SweepAngle.Rad / 2;
            var to = SweepAngle.Rad >= 0 ? Orientation.Rad + SweepAngle.Rad / 2 : Orientation.Rad - SweepAngle.Rad / 2;
            var inSector = angle >= from && angle <= to;
            // Atan2 returns values in -pi..pi, but the bounds may lie outside that range, so the
            // sector is also tested shifted by plus and minus 2pi. For bounds of 150 to 190
            // degrees, a point at -175 degrees is caught by the shifted range -210 to -170.
            var inSectorAbove = angle >= from + 2 * Math.PI && angle <= to + 2 * Math.PI;
            var inSectorBelow = angle >= from - 2 * Math.PI && angle <= to - 2 * Math.PI;
            var withinAngle = inSector | inSectorAbove | inSectorBelow;
            var withinRing = distance >= InnerRadius && distance <= Radius;
            return withinRing & withinAngle;
        }

        protected override void ReadProperties(PropertyStore stp, string id)
        {
            // Loads directly into the field, so a stored value skips the clamp. The current
            // InnerRadius is the fallback, and the key matches the one WriteProperties writes.
            _radiusInner = stp.GetDouble(id + ".InnerRadius", InnerRadius);
            base.ReadProperties(stp, id);
        }

        public override void WriteProperties(PropertyStore stp, string id)
        {
            base.WriteProperties(stp, id);
            stp.SetNativeParameter(id + ".InnerRadius", InnerRadius);
        }

        protected override void ApplyDefaults()
        {
            base.ApplyDefaults();
            _radiusInner = 20;
        }

        public override double ComputeStartX(ShapeBounds c)
        {
            // Measured outward along the side from the inner arc end. The distance is c.Length, or
            // c.Length2 for the Outer variants, beyond the inner radius.
            return CircleEdgeAX + c.Length * Math.Cos(Orientation.Rad - SweepAngle.Rad / 2);
        }

        public override double ComputeStartY(ShapeBounds c)
        {
            return CircleEdgeAY + c.Length * Math.Sin(Orientation.Rad - SweepAngle.Rad / 2);
        }

        public override double ComputeEndX(ShapeBounds c)
        {
            return CircleEdgeCx + c.Length * Math.Cos(Orientation.Rad + SweepAngle.Rad / 2);
        }

        public override double ComputeEndY(ShapeBounds c)
        {
            return CircleEdgeCy + c.Length * Math.Sin(Orientation.Rad + SweepAngle.Rad / 2);
        }

        public override double ComputeStartXOuter(ShapeBounds c)
        {
            return CircleEdgeAX + c.Length2 * Math.Cos(Orientation.Rad - SweepAngle.Rad / 2);
        }

        public override double ComputeStartYOuter(ShapeBounds c)
        {
            return CircleEdgeAY + c.Length2 * Math.Sin(Orientation.Rad - SweepAngle.Rad / 2);
        }

        public override double ComputeEndXOuter(ShapeBounds c)
        {
            return CircleEdgeCx + c.Length2 * Math.Cos(Orientation.Rad + SweepAngle.Rad / 2);
        }

        public override double ComputeEndYOuter(ShapeBounds c)
        {
            return CircleEdgeCy + c.Length2 * Math.Sin(Orientation.Rad + SweepAngle.Rad / 2);
        }

        public override double ComputeRadialX(ShapeBounds c)
        {
            // Lies on the bisector at InnerRadius + c.Length from the origin; for example, 20 + 10
            // places it 30 from the origin.
            return OriginX + (c.Length + InnerRadius) * Orientation.VectorX;
        }

        public override double ComputeRadialY(ShapeBounds c)
        {
            return OriginY + (c.Length + InnerRadius) * Orientation.VectorY;
        }

        public override double ComputeRadialXOuter(ShapeBounds c)
        {
            return OriginX + (c.Length2 + InnerRadius) * Orientation.VectorX;
        }

        public override double ComputeRadialYOuter(ShapeBounds c)
        {
            return OriginY + (c.Length2 + InnerRadius) * Orientation.VectorY;
        }

        protected override void UpdateHandles()
        {
            base.UpdateHandles();
            InnerRadiusHandle.X = AreaEdgeAx;
            InnerRadiusHandle.Y = AreaEdgeAy;
            InnerRadiusHandle.Visible = true;
            InnerRadiusHandle.Orientation.Degrees = Orientation.Degrees;
        }

        protected override void OnHandleMoved(
           object s,
           double newX,
           double newY,
           bool angleUnlocked,
           ShapeInteraction snapper,
           ProjectChangedStage mode)
        {
            // Each cached value is filled only while it is unset, so it keeps the state from the
            // first move for the whole drag.
            if(double.IsNaN( SavedInnerRadius ) )
            {
                SavedInnerRadius = InnerRadius;
            }
            if (double.IsNaN(CachedX))
            {
                CachedX = OriginX;
            }
            if (double.IsNaN(CachedY))
            {
                CachedY = OriginY;
            }
            if (CachedStartAngle.IsUndefined)
            {
                CachedStartAngle = SweepAngle.GetCopy();
            }
            if (CachedEndAngle.IsUndefined)
            {
                CachedEndAngle = Orientation.GetCopy();
            }
            if (double.IsNaN(CachedRadius))
            {
                CachedRadius = Radius;
            }
            if (s == (object)InnerRadiusHandle)
            {
                DragInnerRadius(newX, newY, angleUnlocked, snapper, mode);
                return;
            }

            base.OnHandleMoved(s, newX, newY, angleUnlocked, snapper, mode);
        }

        private void DragInnerRadius(double newX, double newY, bool angleUnlocked, ShapeInteraction snapper, ProjectChangedStage mode)
        {
            // Takes one snapshot per drag, on the first move.
            if (DragStartState == null)
            {
                DragStartState = Owner.CreateSnapshot(this);
            }

            // Angle between the pointer and the midpoint as seen from the origin, in the range
            // -2pi..2pi.
            var delta = Math.Atan2(newY - OriginY, newX - OriginX) - Math.Atan2(MidpointY - OriginY, MidpointX - OriginX);
            // If the pointer is more than 90 (and less than 270) degrees from the bisector, the
            // inner radius collapses to 0, which the setter raises to 0.5. For example, a midpoint
            // at 0 degrees and a pointer at 180 degrees give delta pi.
            if ((delta > Math.PI / 2 && delta < 3 * Math.PI / 2) || (delta < -Math.PI / 2 && delta > -3 * Math.PI / 2))
            {
                InnerRadius = 0;
            }
            else
            {
                // Otherwise uses the pointer's distance from the origin, capped at Radius - 0.5.
                // The setter's clamp also uses the Radius left by the previous move.
                InnerRadius = Math.Min(Radius - 0.5, Math.Sqrt((newX - OriginX) * (newX - OriginX) + (newY - OriginY) * (newY - OriginY)));
            }

            // Subtracts the snap offset measured against both straight sides and the bisector
            // segment.
            InnerRadius = InnerRadius - ShapeInteraction.GetSnapOffset(
                snapper,
                new[]
                {
                    new LineSegment(OuterStart, CircleEdgeA),
                    new LineSegment(OuterMid, Midpoint),
                    new LineSegment(OuterEnd, CircleEdgeC)
                },
                true,
                SnapSettings.Default);

            if (Owner != null)
            {
                Owner.NotifyChanged(this, mode);
            }

            // With angleUnlocked, the outer radius moves opposite to the inner change.
            // CachedRadius 50, SavedInnerRadius 20 and a new inner radius of 25 give 45; a new
            // inner radius of 40 gives 30, which the Radius clamp raises to 40.5. Otherwise the
            // radius returns to its drag-start value.
            if (angleUnlocked)
            {
                Radius = CachedRadius - (InnerRadius - SavedInnerRadius);
            }
            else
            {
                Radius = CachedRadius;
            }

            RaiseChanged(InnerRadiusHandle.GetPosition(), AudienceZoneChangedTypes.Size, mode);
            RaiseChanged(ChangeFlags.Position | ChangeFlags.Size | ChangeFlags.Handles);
        }

        internal override List<ControlHandle> CollectHandles()
        {
            var handles = base.CollectHandles();
            handles.Add(InnerRadiusHandle);
            return handles;
        }
    }
}
