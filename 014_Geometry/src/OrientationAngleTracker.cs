/*
 * Publishes a tilt angle in degrees derived from a position-orientation source. Update builds a
 * rotation from the orientation quaternion, applies it to the normalized front vector, multiplies
 * the result by the normalized up vector and takes the arcsine. The constructor subscribes Update
 * to OrientationChanged and runs it once, and ScalarChanged fires only when the angle moves by
 * more than 0.0001 degrees.
 */
using BRASATRA.Plugin.Notifications;
using BRASATRA.Plugin.PositionOrientation;
using BRASATRA.Plugin.Units;
using System;
using System.Diagnostics;
using System.Threading;

namespace Geometry
{
    internal class OrientationAngleTracker : IScalarSource
    {
        private readonly IPositionOrientation positionOrientation;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double scalar;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Action scalarChanged;

        public double Scalar
        {
            get
            {
                return this.scalar;
            }
            private set
            {
                this.scalar = value;
            }
        }

        public event Action ScalarChanged
        {
            // Lock-free add: a concurrent change makes CompareExchange return a different delegate
            // than expected, and the loop retries with it.
            add
            {
                Action action = this.scalarChanged;
                Action action2;
                do
                {
                    action2 = action;
                    Action value2 = (Action)Delegate.Combine(action2, value);
                    action = Interlocked.CompareExchange<Action>(ref this.scalarChanged, value2, action2);
                }
                while (action != action2);
            }
            remove
            {
                Action action = this.scalarChanged;
                Action action2;
                do
                {
                    action2 = action;
                    Action value2 = (Action)Delegate.Remove(action2, value);
                    action = Interlocked.CompareExchange<Action>(ref this.scalarChanged, value2, action2);
                }
                while (action != action2);
            }
        }

        public OrientationAngleTracker(IPositionOrientation positionOrientation)
        {
            this.positionOrientation = positionOrientation;
            this.positionOrientation.OrientationChanged += this.Update;
            this.Update();
            return;
        }

        private void Update()
        {
            double w = this.positionOrientation.Orientation.W;
            double x = this.positionOrientation.Orientation.X;
            double y = this.positionOrientation.Orientation.Y;
            double z = this.positionOrientation.Orientation.Z;
            // Orientation components are passed in W, X, Y, Z order.
            DualNumber quaternion = new DualNumber(w, x, y, z);
            Rotation rotation = new Rotation(quaternion);
            Vector3 front = new Vector3(this.positionOrientation.Front.X, this.positionOrientation.Front.Y, this.positionOrientation.Front.Z).Normalized();
            Vector3 up = new Vector3(this.positionOrientation.Up.X, this.positionOrientation.Up.Y, this.positionOrientation.Up.Z).Normalized();
            Vector3 rotatedFront = rotation.Offset(front);
            double tiltSine = rotatedFront * up;
            // Clamping to [-1, 1] keeps rounding error, such as 1.0000000002, from making Asin
            // return NaN.
            tiltSine = Math.Min(1.0, tiltSine);
            tiltSine = Math.Max(-1.0, tiltSine);
            // The result lies in [-90, 90]; e.g. a product of 0.5 gives 30 degrees.
            double value = Math.Asin(tiltSine) * 180.0 / Math.PI;
            // Scalar starts at 0, so an initial angle within 0.0001 of 0 leaves it unchanged and
            // raises no event; smaller moves are ignored as well.
            if (Math.Abs(value - this.Scalar) > 0.0001)
            {
                this.Scalar = value;
                DelegateExtensions.InvokeIfSetNoArgs(this.scalarChanged);
            }
        }
    }
}
