/*
 * Projects a zone onto a vertical frame and keeps the 2D bounds of that projection up to date. A
 * ProjectionFrame built from the zone's body and anchor, with up (0,0,1), supplies the plane.
 * ComputePosition maps three 3D points onto it and wraps them in a ViewBounds. A frame change, the
 * zone finishing and the max height scaling each recompute the bounds, but only a frame change
 * raises Changed. Dispose detaches the three handlers and disposes the frame, which holds its own
 * subscription to the zone body.
 */
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing {
    internal class ProjectedZoneShape : IScope2, IDisposable {
        private readonly ProjectionFrame frame;
        private readonly IGroupNode2 zone;
        private readonly ViewBounds position;
        private readonly IScalable maxHeight;
        private Action changed;

        public ProjectedZoneShape(IGroupNode2 zone, IScalable maxHeight) {
            this.zone = zone;
            this.frame = new ProjectionFrame(this.zone.Body,this.zone.Anchor,new Point3D(0.0,0,1));
            this.frame.FrameChanged += this.OnFrameChanged;
            this.zone.Finished += this.OnFinished;
            this.maxHeight = maxHeight;
            this.maxHeight.Scaled += this.OnScaled;
            // The bounds object is created once here; every later update calls Set on this same
            // instance instead of replacing it, so a Position reference held by a caller stays
            // current.
            this.position = this.ComputePosition();
        }

        /// <summary>
        /// Uses the same lock-free compare-exchange loop as the other events here, retrying until
        /// the swap lands on an unchanged field.
        /// </summary>
        public event Action Changed {
            add {
                var current = this.changed;
                while (true) {
                    var previous = current;
                    var combined = (Action)Delegate.Combine(previous,value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.changed,combined,previous);
                    if (current == previous) {
                        break;
                    }
                }
            }
            remove {
                var current = this.changed;
                while (true) {
                    var previous = current;
                    var combined = (Action)Delegate.Remove(previous,value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.changed,combined,previous);
                    if (current == previous) {
                        break;
                    }
                }
            }
        }

        public PlaneWithCoordinateSystem LineGeometry {
            get {
                return frame.Frame;
            }
        }

        public AnchorFrame Position {
            get {
                return position;
            }
        }

        public void Dispose() {
            frame.FrameChanged -= OnFrameChanged;
            zone.Finished -= OnFinished;
            maxHeight.Scaled -= OnScaled;
            frame.Dispose();
        }

        private void OnFrameChanged() {
            UpdatePosition();
            OnChanged();
        }

        /// <summary>
        /// A height change only moves the bounds and does not raise Changed.
        /// </summary>
        private void OnScaled() {
            UpdatePosition();
        }

        private void OnFinished() {
            UpdatePosition();
        }

        private void UpdatePosition() {
            var bounds = ComputePosition();
            position.Set(bounds.Min,bounds.Max);
        }

        /// <summary>
        /// The three points are the body's inverse of the origin, the normalized anchor scaled by
        /// the zone's weight and mapped through the same inverse, and the first point raised to the
        /// max height. For example, an origin at (2,3,0) with factor 5 gives a third point of
        /// (2,3,5). Each point is then projected onto the frame's plane.
        /// </summary>
        private ViewBounds ComputePosition() {
            var points = new List<Point3D>();
            var origin = zone.Body.Inverse(Point3D.Zero());
            points.Add(origin);
            points.Add(zone.Body.Inverse(zone.Anchor.Normalize()*zone.Weight));
            points.Add(origin.WithZ(maxHeight.Factor));
            return new ViewBounds(points.Select(Project));
        }

        private void OnChanged() {
            var handler = this.changed;
            if (handler != null) {
                handler();
            }
        }

        private Point2D Project(Point3D point) {
            return frame.Frame.ProjectToPlane(point);
        }
    }
}
