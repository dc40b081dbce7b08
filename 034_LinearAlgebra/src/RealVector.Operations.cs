using System;

namespace LinearAlgebra
{
    public partial class RealVector
    {
        public RealVector(RealVector other) : this(other.values)
        {
        }

        /// <summary>
        /// The dot product.
        /// </summary>
        public static double operator *(RealVector left, RealVector right)
        {
            if (left.Length != right.Length) throw new Exception("The vector dimensions must match.");

            double sum = 0;

            for (int i = 0; i < left.Length; i++) sum += left[i] * right[i];

            return sum;
        }

        public static RealVector operator *(RealVector v, double scalar)
        {
            var ret = new RealVector(v);

            for (int i = 0; i < ret.Length; i++) ret[i] = ret[i] * scalar;

            return ret;
        }
    }
}
