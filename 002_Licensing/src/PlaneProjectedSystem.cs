/*
 * Keeps a coordinate frame that follows an inner scene, mapped through a plane's location and then
 * shifted by a fixed offset. The constructor checks both inputs and subscribes Update to the
 * scene's Changed and the plane's Moved events. It then computes the first location at once, so
 * Location is set before any caller can read it. Each Update recomputes the frame and raises
 * Moved. Dispose detaches both handlers; until then the plane and scene keep calling Update on
 * this object.
 */
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using System;

namespace Licensing {
    internal class PlaneProjectedSystem : IProjectionModel, IPositionable, IDisposable {
        private readonly IPositionable plane;
        private PlaneWithCoordinateSystem location;
        private readonly IScene innerSystem;
        private readonly Point3D offset;
        private Action moved;

        public PlaneProjectedSystem(IPositionable plane, IScene innerSystem, Point3D offset) {
            PlaneProjectedSystem.Validate(plane, innerSystem);
            this.plane = plane;
            this.innerSystem = innerSystem;
            this.offset = offset;
            this.innerSystem.Changed += this.Update;
            this.plane.Moved += this.Update;
            this.Update();
        }

        private static void Validate(IPositionable plane, IScene innerSystem) {
            if (plane == null) {
                throw new ArgumentNullException("plane");
            }

            if (innerSystem == null) {
                throw new ArgumentNullException("innerSystem");
            }
        }

        private void Update() {
            // The scene is first transformed by the plane's current location matrix, and only the
            // result is translated by offset.
            this.location = TransformExtensions.TranslateFrame(TransformExtensions.TransformByMatrix(this.innerSystem, this.plane.Location), this.offset);
            this.OnMoved();
        }

        private void OnMoved() {
            var handler = this.moved;
            if (handler != null) {
                handler();
            }
        }

        /// <summary>
        /// Add and remove swap the delegate with a compare-exchange loop. If another thread
        /// replaced the field between the read and the swap, the loop retries with the newer list,
        /// so no concurrent subscription is lost.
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

        public PlaneWithCoordinateSystem Location {
            get {
                return this.location;
            }
        }

        public void Dispose() {
            this.innerSystem.Changed -= this.Update;
            this.plane.Moved -= this.Update;
        }
    }
}
