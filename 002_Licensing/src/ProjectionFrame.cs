/*
 * Derives a vertical plane with its own 2D coordinate system from a source pose and rebuilds it
 * whenever the source changes. Update turns the source orientation and keeps its first Euler angle
 * as a rotation about world Z. It rotates the anchor by that angle and uses the flattened,
 * normalized result as the frame's x axis, with world Z as the second axis. The plane normal is
 * perpendicular to that x axis within the XY plane. FrameChanged fires after every rebuild,
 * including the first one in the constructor, before any handler can be attached.
 */
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using System;

namespace Licensing {
    internal class ProjectionFrame : IDisposable {
        private readonly Point3D anchor;
        private readonly Point3D up;
        private readonly PositionOrientation2 source;
        private PlaneWithCoordinateSystem frame;
        private Action frameChanged;
        private bool disposed = false;

        public ProjectionFrame(PositionOrientation2 source, Point3D anchor, Point3D up) {
            this.anchor = anchor;
            this.up = up;
            this.source = source;
            this.source.Changed += this.OnSourceChanged;
            this.Update();
        }

        public event Action FrameChanged {
            add {
                var current = this.frameChanged;
                while (true) {
                    var previous = current;
                    var combined = (Action)Delegate.Combine(previous,value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.frameChanged,combined,previous);
                    if (current == previous) {
                        break;
                    }
                }
            }
            remove {
                var current = this.frameChanged;
                while (true) {
                    var previous = current;
                    var combined = (Action)Delegate.Remove(previous,value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.frameChanged,combined,previous);
                    if (current == previous) {
                        break;
                    }
                }
            }
        }

        public PlaneWithCoordinateSystem Frame {
            get {
                return frame;
            }
        }

        public void Dispose() {
            // The flag makes repeated Dispose calls harmless, since the handler is removed only
            // once.
            if (!this.disposed) {
                this.source.Changed -= this.OnSourceChanged;
                this.disposed = true;
            }
        }

        private void OnSourceChanged() {
            this.Update();
        }

        private void OnFrameChanged() {
            var handler = this.frameChanged;
            if (handler != null) {
                handler();
            }
        }

        private void Update() {
            var orientation = GeometryExtensions.RotateFrameCw(this.source.Orientation);
            // Only the first Euler angle is kept and applied about world Z, so the other angles of
            // the source's orientation do not affect the frame.
            var angles = Paths.OrientationMath.ToEulerAngles(orientation);
            var rotationAngle = angles.Item1;
            var rotation = new Rotation(new Point3D(0,0,1),rotationAngle);
            // The origin is the source's inverse of zero with Z forced to 0, so the plane passes
            // through that point projected onto Z = 0.
            var origin = this.source.Inverse(Point3D.Zero()).WithZ(0);
            var rotated = rotation.Offset(this.anchor).WithZ(0);
            var xAxis = rotated.Normalized();
            // Rotating the x axis by a quarter turn in the XY plane gives the normal; for example,
            // an xAxis of (1,0,0) yields a normal of (0,1,0).
            var normal = new Point3D(-xAxis.Y,xAxis.X,0);
            var zAxis = new Point3D(0,0,1);
            var distance = normal*origin;
            // Flipping keeps the distance non-negative while describing the same plane. For
            // example, a normal of (0,1,0) and an origin of (4,-2,0) give -2, so the normal
            // becomes (0,-1,0) and the distance 2.
            if (distance < 0) {
                normal = -normal;
                distance = -distance;
            }
            var plane = new Plane(normal,distance);
            this.frame = new PlaneWithCoordinateSystem(plane,origin,xAxis,zAxis);
            this.OnFrameChanged();
        }
    }
}
