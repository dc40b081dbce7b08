/*
 * Maintains a coordinate frame for a source scene aligned to a plane's horizontal axis, and raises
 * Moved only when that frame's axes actually change. Update runs at construction, when the plane
 * moves and when the source changes. It builds a rotation from the plane's x axis to the source's
 * horizontal direction and switches to the reversed axis when the angle falls in the range checked
 * below. It then maps the source through the plane's bounding parallelogram under that rotation
 * and reads the resulting x and y axes. The last axes are cached, so updates that yield the same
 * geometry stay silent.
 */
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using System;

namespace Licensing {
    internal class SourceProjection : IProjectionModel, IPositionable, IDisposable {
        private readonly IScene source;
        private readonly IPositionable plane;
        private PlaneWithCoordinateSystem location;
        private Action moved;
        /// <summary>
        /// Zero start values make the first Update publish a location unless both computed axes are
        /// themselves within 1e-9 of zero.
        /// </summary>
        private Point3D lastXAxis = Point3D.Zero();
        private Point3D lastYAxis = Point3D.Zero();

        public SourceProjection(IScene source, IPositionable plane) {
            this.source = source;
            this.plane = plane;
            this.plane.Moved += this.Update;
            ((IScene)this.source).Changed += this.OnSourceChanged;
            this.Update();
        }

        public PlaneWithCoordinateSystem Location {
            get {
                return this.location;
            }
        }

        /// <summary>
        /// Lock-free subscription: the compare-exchange loop retries until no other thread has
        /// changed the handler list mid-swap.
        /// </summary>
        public event Action Moved {
            add {
                var current = this.moved;
                while (true) {
                    var previous = current;
                    var combined = (Action)Delegate.Combine(previous,value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.moved,combined,previous);
                    if (current == previous) {
                        break;
                    }
                }
            }
            remove {
                var current = this.moved;
                while (true) {
                    var previous = current;
                    var combined = (Action)Delegate.Remove(previous,value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.moved,combined,previous);
                    if (current == previous) {
                        break;
                    }
                }
            }
        }

        public void Dispose() {
            this.plane.Moved -= this.Update;
            ((IScene)this.source).Changed -= this.OnSourceChanged;
        }

        private void Update() {
            // The plane's horizontal axis, which the source's aim is turned onto.
            var normal = ShapeExtensions.TranslateTriangle(this.plane.Location,Point3D.Zero()).ToWorldPoint(new Point2D(1,0)).WithZ(0);
            var direction = ShapeExtensions.GetDirectionFromOrigin(this.source,new Point3D(1,0,0)).WithZ(0);
            var constraint = new Rotation();
            // Below 1e-10 the source has no usable horizontal direction, so the default Rotation
            // is kept and no flip check runs.
            if (direction.Length > 1e-10) {
                constraint = Rotation.FromVectors(normal,direction);
                // Adding 2π before taking the remainder maps weights from -2π upward into [0, 2π);
                // for example, -0.5 becomes about 5.78.
                var angle = constraint.Weight+GeometryMath.TwoPi;
                angle%=GeometryMath.TwoPi;
                // Angles strictly between HalfPi and the literal limit are rebuilt against the
                // reversed normal; for example, 2.0 is rebuilt, while 1.0 and 5.0 are kept.
                if (angle > GeometryMath.HalfPi && angle < 4.71238898038469) {
                    constraint = Rotation.FromVectors(-normal,direction);
                }
            }
            var frame = ShapeExtensions.TranslateTriangle(ShapeExtensions.MapTriangle(this.source,ShapeTransformExtensions.GetBoundingParallelogram(constraint,this.plane.Location)),Point3D.Zero());
            var xAxis = frame.ToWorldPoint(new Point2D(1,0));
            var yAxis = frame.ToWorldPoint(new Point2D(0,1));
            // The 1e-9 tolerance stops tiny numerical differences from replacing location and
            // raising Moved.
            if ((xAxis - this.lastXAxis).Length > 1e-9 || (yAxis - this.lastYAxis).Length > 1e-9) {
                this.lastXAxis = xAxis;
                this.lastYAxis = yAxis;
                // The plane goes through the world origin and is spanned by the two new axes, and
                // the coordinate system uses that same origin and those axes.
                var cursor = new Plane(Point3D.Zero(),xAxis,yAxis);
                this.location = new PlaneWithCoordinateSystem(cursor,Point3D.Zero(),xAxis,yAxis);
                this.OnMoved();
            }
        }

        private void OnSourceChanged() {
            this.Update();
        }

        private void OnMoved() {
            var handler = this.moved;
            if (handler != null) {
                handler();
            }
        }
    }
}
