using System;

namespace S4.Core
{
    /// <summary>
    /// A point or vector in space (world and model coordinates; 016 calls it ColorVector). Immutable;
    /// + and - work component by component, vector * vector is the dot product.
    /// </summary>
    public struct Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        /// <summary>
        /// The distance from the origin.
        /// </summary>
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>
        /// The origin (0, 0, 0).
        /// </summary>
        public static Point3D Zero()
        {
            return new Point3D(0d, 0d, 0d);
        }

        /// <summary>
        /// This point at the height <paramref name="z"/>.
        /// </summary>
        public Point3D WithZ(double z)
        {
            return new Point3D(X, Y, z);
        }

        /// <summary>
        /// This vector scaled to unit length.
        /// </summary>
        public Point3D Normalize()
        {
            return this / Length;
        }

        /// <summary>
        /// The cross product this × <paramref name="other"/>.
        /// </summary>
        public Point3D Cross(Point3D other)
        {
            return new Point3D(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);
        }

        public static Point3D operator +(Point3D a, Point3D b)
        {
            return new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Point3D operator -(Point3D a, Point3D b)
        {
            return new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Point3D operator -(Point3D a)
        {
            return new Point3D(-a.X, -a.Y, -a.Z);
        }

        public static Point3D operator *(Point3D a, double factor)
        {
            return new Point3D(a.X * factor, a.Y * factor, a.Z * factor);
        }

        public static Point3D operator *(double factor, Point3D a)
        {
            return a * factor;
        }

        /// <summary>
        /// The dot product.
        /// </summary>
        public static double operator *(Point3D a, Point3D b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        public static Point3D operator /(Point3D a, double divisor)
        {
            return new Point3D(a.X / divisor, a.Y / divisor, a.Z / divisor);
        }

        /// <summary>
        /// The geometry library's vector type holds the same three coordinates; 002 hands one to the other.
        /// </summary>
        public static implicit operator Geometry.Vector3(Point3D p) => new Geometry.Vector3(p.X, p.Y, p.Z);

        public static implicit operator Point3D(Geometry.Vector3 v) => new Point3D(v.X, v.Y, v.Z);

        // One of each with the vector, so that mixing the two in a sum, difference or dot product calls no operator twice.
        public static Point3D operator +(Point3D a, Geometry.Vector3 b) => a + (Point3D)b;
        public static Point3D operator +(Geometry.Vector3 a, Point3D b) => (Point3D)a + b;
        public static Point3D operator -(Point3D a, Geometry.Vector3 b) => a - (Point3D)b;
        public static Point3D operator -(Geometry.Vector3 a, Point3D b) => (Point3D)a - b;
        public static double operator *(Point3D a, Geometry.Vector3 b) => a * (Point3D)b;
        public static double operator *(Geometry.Vector3 a, Point3D b) => (Point3D)a * b;
    }
}
