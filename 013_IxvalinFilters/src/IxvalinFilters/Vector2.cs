using System;

namespace IxvalinFilters
{
/// <summary>
/// Vector2 represents a 2 element cartesian vector
/// </summary>
    public struct Vector2
    {
        private double _x, _y;

/// <summary>
/// Constructor taking x, and y values
/// </summary>
/// <param name="x">X of new vector</param>
/// <param name="y">Y of new vector</param>
        public Vector2(double x, double y)
        {
            _x=x;
            _y=y;
        }
/// <summary>
/// Copy constructor
/// </summary>
/// <param name="v">Vector to copy values of</param>
        public Vector2(Vector2 v)
        {
            _x=v._x;
            _y=v._y;
        }
/// <summary>
/// Accessor
/// </summary>
        public double this[int i]
        {
            get
            {
                switch(i)
                {
                    case 0: return _x;
                    case 1: return _y;
                    // Valid indices are 0 and 1. Any other index throws.
                    default: throw new Exception("Vector3: Index out of range.");
                }
            }
        }
/// <summary>
/// X coordinate
/// </summary>
        public double X { get { return _x; } }
/// <summary>
/// Y coordinate
/// </summary>
        public double Y { get { return _y; } }

/// <summary>
/// Returns a new vector composed of this vector with the x coordinate replaced by the supplied parameter
/// </summary>
/// <param name="x">Substitute for this vectors x coordinate</param>
/// <returns>New vector with x coordinate replaced by x parameter</returns>
        public Vector2 WithX(double x) { return new Vector2(x, _y); }
/// <summary>
/// Returns a new vector composed of this vector with the y coordinate replaced by the supplied parameter
/// </summary>
/// <param name="y">Substitute for this vectors y coordinate</param>
/// <returns>New vector with y coordinate replaced by y parameter</returns>
        public Vector2 WithY(double y) { return new Vector2(_x, y); }

/// <summary>
/// Magnitude squared
/// </summary>
        public double SqrMagnitude { get { return _x*_x+_y*_y; } }
/// <summary>
/// Magnitude of vector
/// </summary>
        public double Magnitude() { return Math.Sqrt(_x*_x+_y*_y); }
/// <summary>
/// Add two vectors
/// </summary>
/// <param name="v1">Vector 1</param>
/// <param name="v2">Vector 2</param>
/// <returns>New vector (v1 + v2)</returns>
        public static Vector2 operator +(Vector2 v1, Vector2 v2) { return new Vector2(v1[0]+v2[0], v1[1]+v2[1]); }
/// <summary>
/// Subtract two vectors
/// </summary>
/// <param name="v1">Vector 1</param>
/// <param name="v2">Vector 2</param>
/// <returns>New vector (v1 - v2)</returns>
        public static Vector2 operator -(Vector2 v1, Vector2 v2) { return new Vector2(v1._x-v2._x, v1._y-v2._y); }
/// <summary>
/// Unary negation of vector
/// </summary>
/// <param name="v">Vector to negate</param>
/// <returns>New vector (-v)</returns>
        public static Vector2 operator -(Vector2 v) { return new Vector2(-v._x, -v._y); }
/// <summary>
/// Vector multiplication
/// </summary>
/// <param name="v">Vector to multiply</param>
/// <param name="d">Scale factor applied to vector</param>
/// <returns>New vector (v * d)</returns>
        public static Vector2 operator *(Vector2 v, double d) { return new Vector2(v[0]*d, v[1]*d); }
        /// <summary>
        /// Dot product
        /// </summary>
        /// <param name="v1">First vector</param>
        /// <param name="v2">Second vector</param>
        /// <returns>Dot product of vectors represented as a double</returns>
        public static double operator *(Vector2 v1, Vector2 v2) { return v1._x*v2._x+v1._y*v2._y; }
/// <summary>
/// Zero vector containing two zero elements
/// </summary>
/// <returns>Vector Zero: &lt;0, 0&gt;</returns>
        public static Vector2 Zero() { return new Vector2(0, 0); }
/// <summary>
/// Normalize vector into vector with unit length
/// </summary>
/// <returns>New normalized vector</returns>
        public Vector2 Normalized()
        {
            double m=Magnitude();
            // A zero, infinite or NaN magnitude falls back to the unit X vector.
            return m!=0 && !double.IsInfinity(m) && !double.IsNaN(m) ? new Vector2(_x/m, _y/m) : new Vector2(1, 0);
        }
/// <summary>
/// Signed angle from the first vector to the second, in the range [0, 2*PI)
/// </summary>
/// <param name="v1">First vector</param>
/// <param name="v2">Second vector</param>
/// <returns>Angle (in radians) between two vectors</returns>
        public static double Angle(Vector2 v1, Vector2 v2)
        {
            // A zero-length vector gives NaN here. NaN fails both clamps below, so Angle returns
            // NaN.
            double cosine=v1*v2/(v1.Magnitude()*v2.Magnitude());
            // The cosine is clamped to [-1, 1] so that rounding past ±1 cannot make Acos return
            // NaN.
            if (cosine>=1)
                return 0;
            if (cosine<=-1)
                return Math.PI;
            double angle=Math.Acos(cosine);
            // The sign of the 2D cross product decides direction. A negative value means
            // clockwise, so the angle is negated.
            if (v1[0]*v2[1]-v1[1]*v2[0]<0)
                angle=-angle;
            // Adding 2π and taking the remainder maps the angle into [0, 2π). For example, -π/2
            // becomes 3π/2.
            angle+=2*Math.PI;
            angle%=2*Math.PI;
            return angle;
        }
        /// <summary>
        /// Squared distance between two vectors
        /// </summary>
        /// <param name="v">Vector to compute squared distance from this vector</param>
        /// <returns>Squared distance between two vectors</returns>
        public double SqrDistanceTo(Vector2 v) { return (this-v).SqrMagnitude; }
        /// <summary>
        /// Distance between two vectors
        /// </summary>
        /// <param name="v">Vector to compute distance from this vector</param>
        /// <returns>Distance between two vectors</returns>
        public double DistanceTo(Vector2 v) { return (this-v).Magnitude(); }
        /// <summary>
        /// Squared distance between two vectors
        /// </summary>
        /// <param name="v1">First vector</param>
        /// <param name="v2">Second vector</param>
        /// <returns>Squared distance between two vectors</returns>
        public static double SqrDistance(Vector2 v1, Vector2 v2) { return v1.SqrDistanceTo(v2); }
        /// <summary>
        /// Distance between two vectors
        /// </summary>
        /// <param name="v1">First vector</param>
        /// <param name="v2">Second vector</param>
        /// <returns>Distance between two vectors</returns>
        public static double Distance(Vector2 v1, Vector2 v2) { return v1.DistanceTo(v2); }
        /// <summary>
        /// Convert to string in form "[x|y]"
        /// </summary>
        /// <returns>String in form "[x|y]"</returns>
        public override string ToString() { return "["+_x.ToString("0.##")+"|"+_y.ToString("0.##")+"]"; }
    }
}
