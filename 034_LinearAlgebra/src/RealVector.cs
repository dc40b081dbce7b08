/*
 * Wraps a double array as a vector with indexing, length, a norm, scalar multiplication from the
 * left and in-place normalization.
 */
using System;
using System.Linq;
namespace LinearAlgebra
{
    public partial class RealVector
    {
        private double[] values;

        public RealVector(int dimension)
        {
            if (dimension <= 0) throw new Exception("Dimension must be at least 1.");

            values = new double[dimension];
        }

        public RealVector(double[] elements)
        {
            if (elements.Length == 0) throw new Exception("Array has tot be at lest 1 element long.");

            values = elements.ToArray();
        }

        public double this[int i]
        {
            get => values[i];

            set => values[i] = value;
        }

        /// <summary>
        /// Square root of the vector's product with itself.
        /// </summary>
        public double Norm => Math.Sqrt(this * this);

        public int Length => values.Length;

        public static RealVector operator *(double scalar, RealVector v)
        {
            return v * scalar;
        }

        /// <summary>
        /// Norm is read once before the loop, so every element is divided by the same value.
        /// </summary>
        public void Normalize()
        {
            var norm = Norm;

            for (int i = 0; i < Length; i++)
            {
                values[i] = values[i] / norm;
            }
        }

        /// <summary>
        /// Hands out the backing array and drops it here; afterwards indexing, Length and Norm
        /// throw.
        /// </summary>
        public double[] TakeValues()
        {
            var ret = values;

            values = null;

            return ret;
        }
    }
}
