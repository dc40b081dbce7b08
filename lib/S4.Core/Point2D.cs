using System;

namespace S4.Core
{
    /// <summary>
    /// A point or vector in the plane (view and projection coordinates). Immutable; the arithmetic
    /// operators work component by component.
    /// </summary>
    public struct Point2D
    {
        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        /// <summary>
        /// The coordinate by index: 0 is X, 1 is Y.
        /// </summary>
        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return X;
                    case 1: return Y;
                    default: throw new ArgumentOutOfRangeException(nameof(index));
                }
            }
        }

        /// <summary>
        /// The distance from the origin.
        /// </summary>
        public double Length => Math.Sqrt(X * X + Y * Y);

        /// <summary>
        /// True for the point made by <see cref="Undefined"/>, which has no coordinates yet.
        /// </summary>
        public bool IsUndefined => double.IsNaN(X) || double.IsNaN(Y);

        /// <summary>
        /// The origin (0, 0).
        /// </summary>
        public static Point2D Zero()
        {
            return new Point2D(0d, 0d);
        }

        /// <summary>
        /// A point with no coordinates yet (both NaN), told apart by <see cref="IsUndefined"/>.
        /// </summary>
        public static Point2D Undefined()
        {
            return new Point2D(double.NaN, double.NaN);
        }

        /// <summary>
        /// This vector scaled to unit length.
        /// </summary>
        public Point2D Normalized()
        {
            return this / Length;
        }

        public Point2D WithX(double x)
        {
            return new Point2D(x, Y);
        }

        public Point2D WithY(double y)
        {
            return new Point2D(X, y);
        }

        public double DistanceTo(Point2D other)
        {
            return (other - this).Length;
        }

        /// <summary>
        /// The counterclockwise angle in radians, in [0, 2π), that turns <paramref name="from"/> onto
        /// the direction of <paramref name="to"/>.
        /// </summary>
        public static double AngleBetween(Point2D from, Point2D to)
        {
            double angle = Math.Atan2(to.Y, to.X) - Math.Atan2(from.Y, from.X);
            return angle < 0d ? angle + 2d * Math.PI : angle;
        }

        public static Point2D operator +(Point2D a, Point2D b)
        {
            return new Point2D(a.X + b.X, a.Y + b.Y);
        }

        public static Point2D operator -(Point2D a, Point2D b)
        {
            return new Point2D(a.X - b.X, a.Y - b.Y);
        }

        public static Point2D operator -(Point2D a)
        {
            return new Point2D(-a.X, -a.Y);
        }

        public static Point2D operator *(Point2D a, double factor)
        {
            return new Point2D(a.X * factor, a.Y * factor);
        }

        /// <summary>The dot product (019's hit zones).</summary>
        public static double operator *(Point2D a, Point2D b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        public static Point2D operator /(Point2D a, double divisor)
        {
            return new Point2D(a.X / divisor, a.Y / divisor);
        }

        /// <summary>
        /// The geometry library's vector type holds the same two coordinates; 002 hands one to the other.
        /// </summary>
        public static implicit operator Geometry.Vector2(Point2D p) => new Geometry.Vector2(p.X, p.Y);

        public static implicit operator Point2D(Geometry.Vector2 v) => new Point2D(v.X, v.Y);

        // One of each with the vector, so that mixing the two in a sum, difference or dot product calls no operator twice.
        public static Point2D operator +(Point2D a, Geometry.Vector2 b) => a + (Point2D)b;
        public static Point2D operator +(Geometry.Vector2 a, Point2D b) => (Point2D)a + b;
        public static Point2D operator -(Point2D a, Geometry.Vector2 b) => a - (Point2D)b;
        public static Point2D operator -(Geometry.Vector2 a, Point2D b) => (Point2D)a - b;
        public static double operator *(Point2D a, Geometry.Vector2 b) => a * (Point2D)b;
        public static double operator *(Geometry.Vector2 a, Point2D b) => (Point2D)a * b;
    }
}
