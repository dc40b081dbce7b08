using System;

namespace Geometry
{
    /// <summary>
    /// A quaternion made of a real part and a vector part; Rotation keeps its orientation in one.
    /// Immutable: every operation returns a new value.
    /// </summary>
    public struct DualNumber
    {
        private readonly double real;
        private readonly Vector3 vector;

        public DualNumber(double real, double x, double y, double z) : this(real, new Vector3(x, y, z))
        {
        }

        public DualNumber(double real, Vector3 vector)
        {
            this.real = real;
            this.vector = vector;
        }

        public double Real { get { return real; } }

        public Vector3 Vector { get { return vector; } }

        /// <summary>
        /// The identity rotation.
        /// </summary>
        public static DualNumber One() { return new DualNumber(1, 0, 0, 0); }

        public double Norm() { return Math.Sqrt(real * real + vector.LengthSquared); }

        /// <summary>
        /// A zero quaternion has norm 0 and gives NaN components.
        /// </summary>
        public DualNumber Normalized()
        {
            double length = Norm();
            return new DualNumber(real / length, vector * (1 / length));
        }

        /// <summary>
        /// The quaternion with negated vector part; for a unit quaternion the inverse rotation.
        /// </summary>
        public DualNumber Conjugate { get { return new DualNumber(real, -vector); } }

        public static DualNumber operator *(DualNumber a, DualNumber b)
        {
            return new DualNumber(a.real * b.real - a.vector * b.vector, a.real * b.vector + b.real * a.vector + a.vector.Cross(b.vector));
        }

        public static DualNumber operator *(DualNumber a, double d) { return new DualNumber(a.real * d, a.vector * d); }
    }
}
