/*
 * Converts between three angles and a rotation. FromEulerAngles builds rotations about +Z, −X and
 * −Y from the first, second and third angles and combines them as (third × second) × first.
 * ToEulerAngles works the other way: it derives matrix entries from the rotation's quaternion,
 * clamps each to [−1, 1] and recovers the angles with Asin and Atan2.
 */
namespace Geometry
{
    public static class OrientationMath
    {
        public static Geometry.Rotation FromEulerAngles(double firstAngle, double secondAngle, double thirdAngle) => Geometry.OrientationMath.ComposeAxisRotations(firstAngle, secondAngle, thirdAngle, Geometry.OrientationMath.zAxis, Geometry.OrientationMath.negativeXAxis, Geometry.OrientationMath.negativeYAxis);

        internal static Geometry.Rotation ComposeAxisRotations(double firstAngle, double secondAngle, double thirdAngle, Geometry.Vector3 firstAxis, Geometry.Vector3 secondAxis, Geometry.Vector3 thirdAxis)
        {
            var third = new Geometry.Rotation(thirdAxis, thirdAngle);
            var second = new Geometry.Rotation(secondAxis, secondAngle);
            var first = new Geometry.Rotation(firstAxis, firstAngle);
            return Geometry.Rotation.Multiply(Geometry.Rotation.Multiply(third, second), first);
        }

        public static System.Tuple<double, double, double> ToEulerAngles(Geometry.Rotation rotation)
        {
            double qw = rotation.Quaternion.Real;
            double qx = rotation.Quaternion.Vector[0];
            double qy = rotation.Quaternion.Vector[1];
            double qz = rotation.Quaternion.Vector[2];
            // Each entry is clamped to [−1, 1], so rounding or a slightly non-unit quaternion
            // cannot push Asin or the ratios outside their valid range.
            double m00 = 1d - 2d * (qy * qy + qz * qz);
            m00 = System.Math.Min(1d, System.Math.Max(-1d, m00));
            double m01 = 2d * (qx * qy - qw * qz);
            m01 = System.Math.Min(1d, System.Math.Max(-1d, m01));
            double m10 = 2d * (qw * qz + qx * qy);
            m10 = System.Math.Min(1d, System.Math.Max(-1d, m10));
            double m11 = 1d - 2d * (qx * qx + qz * qz);
            m11 = System.Math.Min(1d, System.Math.Max(-1d, m11));
            double m02 = 2d * (-qw * qy + qx * qz);
            m02 = System.Math.Min(1d, System.Math.Max(-1d, m02));
            double m21 = 2d * (qw * qx + qy * qz);
            m21 = System.Math.Min(1d, System.Math.Max(-1d, m21));
            double m22 = 1d - 2d * (qx * qx + qy * qy);
            m22 = System.Math.Min(1d, System.Math.Max(-1d, m22));
            double first;
            // Asin limits the second angle to [−π/2, π/2].
            double second = System.Math.Asin(-m21);
            double third;
            // Near ±π/2 the first and third angles cannot be separated from these entries. So
            // third is fixed at 0, and first carries the whole remaining turn from m10 and m00.
            if (System.Math.Abs(second - 1.5707963267948966) < 1e-07 || System.Math.Abs(second + 1.5707963267948966) < 1e-07)
            {
                third = 0d;
                first = System.Math.Atan2(m10, m00);
            }
            else
            {
                // Atan2 keeps the quadrant, so first and third cover the full (−π, π] range.
                third = System.Math.Atan2(m02, m22);
                first = System.Math.Atan2(-m01, m11);
            }
            return new System.Tuple<double, double, double>(first, second, third);
        }

        private static readonly Geometry.Vector3 negativeYAxis = new Geometry.Vector3(0d, -1d, 0d);
        private static readonly Geometry.Vector3 negativeXAxis = new Geometry.Vector3(-1d, 0d, 0d);
        private static readonly Geometry.Vector3 zAxis = new Geometry.Vector3(0d, 0d, 1d);
    }
}
