using System;

namespace Geometry
{
    /// <summary>
    /// Immutable 2D vector of doubles. Unlike Vector3, Length here is a method, not a property.
    /// </summary>
    public struct Vector2
	{
		private double x;
		private double y;

        #region Init

		public Vector2(double va, double vb)
		{
			this.x = va;
			this.y = vb;
		}

		public Vector2(Vector2 v)
		{
			this.x = v.x;
			this.y = v.y;
		}

		#endregion

		#region Attribute-Access

		public double X { get { return x; } }
		public double Y { get { return y; } }

        public double this[int i]
        {
            get
            {
                switch (i)
                {
                    case 0: return x;
                    case 1: return y;
                    // Any index other than 0 or 1 throws. The message names Vector3 even though
                    // this is Vector2.
                    default: throw new System.Exception("Vector3: Index out of range.");
                }
            }
        }

        public double LengthSquared { get { return this.x * this.x + this.y * this.y; } }

        public Vector2 WithX(double va)
		{
			return new Vector2(va, this.y);
		}

		public Vector2 WithY(double vb)
		{
			return new Vector2(this.x, vb);
		}

        #endregion

        #region Operators
        #region Arithmetic
        /// <summary>
        /// Vector times vector is the dot product and yields a scalar.
        /// </summary>
        public static double operator*(Vector2 v1, Vector2 v2)
		{
			return
						v1.X * v2.X +
						v1.Y * v2.Y;
		}

        public static Vector2 operator-(Vector2 v1, Vector2 v2)
		{
			return new Vector2(v1.X - v2.X, v1.Y - v2.Y);
		}

		public static Vector2 operator-(Vector2 v)
		{
			return new Vector2(-v.X, -v.Y);
		}

		public static Vector2 operator+(Vector2 v1, Vector2 v2)
		{
			return new Vector2(v1[0] + v2[0], v1[1] + v2[1]);
		}
        
        public static Vector2 operator*(Vector2 v, double d)
		{
			return new Vector2(v[0] * d, v[1] * d);
		}

		public static Vector2 Zero()
		{
			return new Vector2(0, 0);
		}

		public double Length()
		{
			return Math.Sqrt(x * x + y * y);
		}

		/// <summary>
		/// A zero, NaN or infinite length falls back to (1,0), so the result is always a finite
		/// unit vector.
		/// </summary>
		public Vector2 Normalized()
		{
			double l = Length();

			//prevent issues caused by NaN or Inf
			if (double.IsNaN(l) || double.IsInfinity(l) || l == 0.0)
				return new Vector2(1, 0);

			return new Vector2(x / l, y / l);
		}

		/// <summary>
		/// Angle from a to b in radians, measured counter-clockwise and normalised to [0, 2pi). For
		/// example, a=(1,0) and b=(0,-1) gives -pi/2 before wrapping, so the result is 3pi/2.
		/// </summary>
		public static double SignedAngle(Vector2 a, Vector2 b)
		{
			double angle = (a * b) / (a.Length() * b.Length());

			// Clamping the cosine avoids NaN from Acos when rounding pushes it just past -1 or 1.
			// This check also settles parallel and antiparallel vectors without a sign test.
			if (angle <= -1)
				return System.Math.PI;
			else if (angle >= 1)
				return 0;

			angle = Math.Acos(angle);

			// The sign of the 2D cross product tells which side b lies on. A negative sign means
			// clockwise, so the angle is negated.
			if ((a[0] * b[1] - a[1] * b[0]) < 0)
				angle = -angle;
			// Adding 2pi and then taking the modulo maps negative angles into [0, 2pi) and leaves
			// positive ones unchanged.
			angle += 2 * Math.PI;
			angle %= 2 * Math.PI;
			return angle;
		}

        public double DistanceSquared(Vector2 v)
        {
            return (this - v).LengthSquared;
        }

        public double Distance(Vector2 v)
        {
            return (this - v).Length();
        }

        public static double DistanceSquared(Vector2 v1, Vector2 v2)
        {
            return v1.DistanceSquared(v2);
        }
        public static double Distance(Vector2 v1, Vector2 v2)
        {
            return v1.Distance(v2);
        }
        #endregion
        #region IO
        public override string ToString()
		{
			return String.Format("[{0:0.##}|{1:0.##}]", x, y);
		}
        #endregion
        #endregion
    }
}
