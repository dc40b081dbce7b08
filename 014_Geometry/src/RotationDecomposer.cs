/*
 * Converts between three Euler angles and a Rotation. ComposeRotation multiplies three single-axis
 * rotations built on fixed axes, and DecomposeRotation reads the rotation's quaternion back into
 * roll, pitch and yaw. Pitch is computed first because its value decides whether the gimbal-lock
 * branch is taken. Every trigonometric input passes through Clamp, which limits it to [-1, 1].
 */
using System;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// Converts between rotations and Euler angles.
    /// </summary>
    public class RotationDecomposer
    {
        private static readonly Vector3 UpwardAxis = new Vector3(0, 0, 1);
        private static readonly Vector3 WestwardAxis = new Vector3(0, -1, 0);
        private static readonly Vector3 BackwardAxis = new Vector3(1, 0, 0);

        /// <summary>
        /// Creates a rotation which describes a three-axes Euler-Angle rotation.
        /// </summary>
        /// <param name="theta"></param>
        /// <param name="phi"></param>
        /// <param name="psi"></param>
        /// <returns></returns>
        public Rotation ComposeRotation(double theta, double phi, double psi)
        {
            var upward = new Rotation(UpwardAxis, theta);
            var westward = new Rotation(WestwardAxis, phi);
            var backward = new Rotation(BackwardAxis, psi);

            // theta, phi and psi turn about UpwardAxis, WestwardAxis and BackwardAxis
            // respectively. The upward and westward rotations are multiplied first, so changing
            // the argument order changes the result.
            return Rotation.Multiply(backward, Rotation.Multiply(westward, upward));
        }

        /// <summary>
        /// Converts the provided rotation into Euler angles.
        /// </summary>
        /// <param name="rotation"></param>
        /// <returns></returns>
        public EulerAngles DecomposeRotation(Rotation rotation)
        {
            var quaternion = rotation.Quaternion;
            double w = quaternion.Real;
            var vector = quaternion.Vector;
            double x = vector[0];
            double y = quaternion.Vector[1];
            double z = quaternion.Vector[2];

            double pitch = ComputePitch(w, x, y, z);
            double roll;
            double yaw;
            // Near pitch ±π/2, roll and yaw turn about the same axis and cannot be told apart. Yaw
            // is therefore pinned to zero, and roll carries the whole remaining turn.
            if (IsGimbalLock(pitch))
            {
                roll = ComputeRollAtGimbalLock(w, x, y, z);
                yaw = 0;
            }
            else
            {
                roll = ComputeRoll(w, x, y, z);
                yaw = ComputeYaw(w, x, y, z);
            }

            return new EulerAngles(roll, pitch, yaw);
        }

        private static bool IsGimbalLock(double pitch)
        {
            // The tolerance is 1e-07 radians on either side of ±π/2. For example, a clamped sine
            // of exactly 1 gives pitch π/2 and selects the lock branch.
            return Math.Abs(pitch - Math.PI / 2) < 1e-07 || Math.Abs(pitch + Math.PI / 2) < 1e-07;
        }

        private static double ComputeYaw(double w, double x, double y, double z)
        {
            double denominator = Clamp(1 - 2 * (x * x + y * y));
            double numerator = Clamp(2 * (w * x + y * z));
            return Math.Atan2(numerator, denominator);
        }

        private static double ComputeRoll(double w, double x, double y, double z)
        {
            double denominator = Clamp(1 - 2 * (y * y + z * z));
            double numerator = Clamp(2 * (w * z + x * y));
            return Math.Atan2(numerator, denominator);
        }

        private static double ComputeRollAtGimbalLock(double w, double x, double y, double z)
        {
            double numerator = Clamp(2 * (x * y - w * z));
            double denominator = Clamp(1 - 2 * (x * x + z * z));
            return Math.Atan2(-numerator, denominator);
        }

        private static double ComputePitch(double w, double x, double y, double z)
        {
            // 2(xz − wy) is the sine of the pitch. A slight overshoot such as 1.0000001, from a
            // quaternion that is not exactly unit length, is clamped to 1 so that Math.Asin does
            // not return NaN.
            return Math.Asin(Clamp(2 * (-w * y + x * z)));
        }

        private static double Clamp(double value)
        {
            return Math.Min(1, Math.Max(-1, value));
        }
    }
}
