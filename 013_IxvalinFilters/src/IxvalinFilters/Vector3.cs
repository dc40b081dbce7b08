using System;

namespace IxvalinFilters
{
/// <summary>
/// Vector3 represents a 3 element cartesian vector
/// </summary>
    public struct Vector3
    {
        private double _x;
        private double _y;
        private double _z;
/// <summary>
/// Constructor taking x, y, and z values
/// </summary>
/// <param name="x">X of new vector</param>
/// <param name="y">Y of new vector</param>
/// <param name="z">Z of new vector</param>
        public Vector3(double x, double y, double z)
        {
            _x=x;
            _y=y;
            _z=z;
        }
/// <summary>
/// Copy constructor
/// </summary>
/// <param name="v">Vector to copy from</param>
        public Vector3(Vector3 v)
        {
            _x=v._x;
            _y=v._y;
            _z=v._z;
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
/// Z coordinate
/// </summary>
        public double Z { get { return _z; } }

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
                    case 2: return _z;
                    // Valid indices are 0, 1 and 2. Any other index throws.
                    default: throw new Exception("Vector3: Index out of range.");
                }
            }
        }
/// <summary>
/// Returns a new vector composed of this vector with the x coordinate replaced by the supplied parameter
/// </summary>
/// <param name="x">Substitute for this vectors x coordinate</param>
/// <returns>New vector with x coordinate replaced by x parameter</returns>
        public Vector3 WithX(double x) { return new Vector3(x, _y, _z); }
/// <summary>
/// Returns a new vector composed of this vector with the y coordinate replaced by the supplied parameter
/// </summary>
/// <param name="y">Substitute for this vectors y coordinate</param>
/// <returns>New vector with y coordinate replaced by y parameter</returns>
        public Vector3 WithY(double y) { return new Vector3(_x, y, _z); }
/// <summary>
/// Returns a new vector composed of this vector with the z coordinate replaced by the supplied parameter
/// </summary>
/// <param name="z">Substitute for this vectors z coordinate</param>
/// <returns>New vector with z coordinate replaced by z parameter</returns>
        public Vector3 WithZ(double z) { return new Vector3(_x, _y, z); }

/// <summary>
/// Magnitude squared
/// </summary>
        public double SqrMagnitude { get { return _x*_x + _y*_y + _z*_z; } }
/// <summary>
/// Magnitude of vector
/// </summary>
        public double Magnitude { get { return Math.Sqrt(SqrMagnitude); } }
/// <summary>
/// Add two vectors
/// </summary>
/// <param name="v1">Vector 1</param>
/// <param name="v2">Vector 2</param>
/// <returns>New vector (v1 + v2)</returns>
        public static Vector3 operator +(Vector3 v1, Vector3 v2) { return new Vector3(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z); }
/// <summary>
/// Subtract two vectors
/// </summary>
/// <param name="v1">Vector 1</param>
/// <param name="v2">Vector 2</param>
/// <returns>New vector (v1 - v2)</returns>
        public static Vector3 operator -(Vector3 v1, Vector3 v2) { return new Vector3(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z); }
/// <summary>
/// Unary negation of vector
/// </summary>
/// <param name="v">Vector to negate</param>
/// <returns>New vector (-v)</returns>
        public static Vector3 operator -(Vector3 v) { return new Vector3(-v.X, -v.Y, -v.Z); }
/// <summary>
/// Vector multiplication
/// </summary>
/// <param name="d">Scale factor applied to vector</param>
/// <param name="v">Vector to multiply (multiplier)</param>
/// <returns>New vector (v * d)</returns>
        public static Vector3 operator *(double d, Vector3 v) { return new Vector3(d*v.X, d*v.Y, d*v.Z); }
/// <summary>
/// Vector multiplication
/// </summary>
/// <param name="v">Vector to multiply (multiplier)</param>
/// <param name="d">Scale factor applied to vector</param>
/// <returns>New vector (v * d)</returns>
        public static Vector3 operator *(Vector3 v, double d) { return new Vector3(d*v.X, d*v.Y, d*v.Z); }
/// <summary>
/// Dot product
/// </summary>
/// <param name="v1">First vector</param>
/// <param name="v2">Second vector</param>
/// <returns>Dot product of the two vectors</returns>
        public static double operator *(Vector3 v1, Vector3 v2) { return v1.Dot(v2); }
/// <summary>
/// Zero vector containing three zero elements
/// </summary>
/// <returns>Vector Zero: &lt;0, 0, 0&gt;</returns>
        public static Vector3 Zero() { return new Vector3(0, 0, 0); }
/// <summary>
/// Normalize vector into vector with unit length
/// </summary>
/// <returns>New normalized vector</returns>
        public Vector3 Normalized()
        {
            double m=Magnitude;
            // A zero, infinite or NaN magnitude falls back to the unit X vector, so the result is
            // never NaN.
            return m!=0 && !double.IsInfinity(m) && !double.IsNaN(m) ? new Vector3(X/m, Y/m, Z/m) : new Vector3(1, 0, 0);
        }
/// <summary>
/// Cross product
/// </summary>
/// <param name="v">Vector to cross with this vector</param>
/// <returns>New vector that is the cross between these two vectors</returns>
        public Vector3 Cross(Vector3 v) { return new Vector3(_y*v._z-_z*v._y, _z*v._x-_x*v._z, _x*v._y-_y*v._x); }
/// <summary>
/// Dot product
/// </summary>
/// <param name="v">Vector to dot with this vector</param>
/// <returns>Dot product of the two vectors</returns>
        public double Dot(Vector3 v) { return _x*v._x+_y*v._y+_z*v._z; }
/// <summary>
/// Angle between two vectors
/// </summary>
/// <param name="v">Vector to compute angle with this vector</param>
/// <returns>Angle (in radians) between two vectors</returns>
        public double AngleTo(Vector3 v) { return Math.Acos(Dot(v)/Math.Sqrt(SqrMagnitude*v.SqrMagnitude)); }
/// <summary>
/// Squared distance between two vectors
/// </summary>
/// <param name="v">Vector to compute squared distance with this vector</param>
/// <returns>Squared distance between two vectors</returns>
        public double SqrDistanceTo(Vector3 v) { return (this-v).SqrMagnitude; }
/// <summary>
/// Distance between two vectors
/// </summary>
/// <param name="v">Vector to compute distance with this vector</param>
/// <returns>Distance between two vectors</returns>
        public double DistanceTo(Vector3 v) { return (this-v).Magnitude; }
/// <summary>
/// Squared distance between two vectors
/// </summary>
/// <param name="v1">First vector</param>
/// <param name="v2">Second vector</param>
/// <returns>Squared distance between two vectors</returns>
        public static double SqrDistance(Vector3 v1, Vector3 v2) { return v1.SqrDistanceTo(v2); }
/// <summary>
/// Distance between two vectors
/// </summary>
/// <param name="v1">First vector</param>
/// <param name="v2">Second vector</param>
/// <returns>Distance between two vectors</returns>
        public static double Distance(Vector3 v1, Vector3 v2) { return v1.DistanceTo(v2); }
/// <summary>
/// Convert to string in form "[x|y|z]"
/// </summary>
/// <returns>String in form "[x|y|z]"</returns>
        public override string ToString() { return "["+_x.ToString("0.##")+"|"+_y.ToString("0.##")+"|"+_z.ToString("0.##")+"]"; }
    }
}
