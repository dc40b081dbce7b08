using System;

namespace Geometry
{
    /// <summary>
    /// Immutable 3D vector of doubles. Every operation returns a new value, and the default value
    /// is the zero vector.
    /// </summary>
    public struct Vector3
	{
		private double x;
		private double y;
		private double z;

		#region Init

		public Vector3(double vx, double vy, double vz)
		{
			this.x = vx;
			this.y = vy;
			this.z = vz;
		}

		public Vector3(Vector3 v)
		{
			this.x = v.x;
			this.y = v.y;
			this.z = v.z;
		}

		#endregion

		#region Attribute-Access

		public double X { get { return x; } }
		public double Y { get { return y; } }
		public double Z { get { return z; } }

        /// <summary>
        /// Read-only indexed access. 0, 1 and 2 map to X, Y and Z; any other index throws a plain
        /// Exception rather than IndexOutOfRangeException.
        /// </summary>
        public double this[int i] 
        {
            get
            {
                switch (i)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new System.Exception("Vector3: Index out of range.");
                }
            }
        }

        public double LengthSquared { get { return this.x * this.x + this.y * this.y + this.z * this.z; } }
        public double Length { get { return Math.Sqrt(LengthSquared); } }

		public Vector3 WithX(double vx)
		{
			return new Vector3(vx, this.y, this.z);
		}

		public Vector3 WithY(double vy)
		{
			return new Vector3(this.x, vy, this.z);
		}

		public Vector3 WithZ(double vz)
		{
			return new Vector3(this.x, this.y, vz);
		}

		#endregion

		#region Operators
		#region Arithmetic

		public static Vector3 operator+(Vector3 v1, Vector3 v2)
		{
			return new Vector3(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
		}

		public static Vector3 operator-(Vector3 v1, Vector3 v2)
		{
			return new Vector3(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
		}

		public static Vector3 operator-(Vector3 v)
		{
			return new Vector3(-v.X, -v.Y, -v.Z);
		}
        
		public static Vector3 operator*(double d, Vector3 v)
		{
			return new Vector3(d * v.X, d * v.Y, d * v.Z);
		}

		public static Vector3 operator*(Vector3 v, double d)
		{
			return new Vector3(d * v.X, d * v.Y, d * v.Z);
		}

		/// <summary>
		/// Vector times vector is the dot product and yields a scalar, not a component-wise
		/// product.
		/// </summary>
		public static double operator*(Vector3 v1, Vector3 v2)
		{
			return v1.Dot(v2);
		}

        public static Vector3 Zero()
        {
			return new Vector3(0, 0, 0);
        }

        /// <summary>
        /// A zero, NaN or infinite length falls back to the unit X axis, so callers always get a
        /// finite unit vector but cannot tell that the input was degenerate.
        /// </summary>
        public Vector3 Normalized()
        {
            double l = Length;

            //prevent issues caused by NaN or Inf
            if (double.IsNaN(l) || double.IsInfinity(l) || l == 0.0)
                return new Vector3(1, 0, 0);
            return new Vector3(x / l, y / l, z / l);
        }

		/// <summary>
		/// Right-handed cross product. For example, (1,0,0) x (0,1,0) = (0,0,1), and swapping the
		/// operands negates the result.
		/// </summary>
		public Vector3 Cross(Vector3 v)
		{
			return new Vector3(
						this.Y * v.Z	- this.Z * v.Y,
						this.Z * v.X	- this.X * v.Z,
						this.X * v.Y	- this.Y * v.X);
		}

		public double Dot(Vector3 v)
		{
			return 
						this.X * v.X	+
						this.Y * v.Y	+
						this.Z * v.Z;
		}
		/// <summary>
		/// Unsigned angle in radians, in the range 0 to pi. A zero-length vector gives NaN.
		/// Rounding can push the cosine just past 1 or -1, and Acos also returns NaN then.
		/// </summary>
		public double AngleTo(Vector3 v)
        {
            return Math.Acos(Dot(v) / (Math.Sqrt(LengthSquared * v.LengthSquared)));
        }

        public double DistanceSquared(Vector3 v)
        {
            return (this - v).LengthSquared;
        }

        public double Distance(Vector3 v)
        {
            return (this - v).Length;
        }

        public static double DistanceSquared(Vector3 v1, Vector3 v2)
        {
            return v1.DistanceSquared(v2);
        }


        public static double Distance(Vector3 v1, Vector3 v2)
        {
            return v1.Distance(v2);
        }
		#endregion
		#region IO

		/// <summary>
		/// Prints at most two decimals, e.g. [1.5|0|-2.33], so the text is lossy and not meant for
		/// round-tripping.
		/// </summary>
		public override string ToString()
		{
			return String.Format("[{0:0.##}|{1:0.##}|{2:0.##}]", x, y, z);
		}

		#endregion
		#endregion
    }
}
