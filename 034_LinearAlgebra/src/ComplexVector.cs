/*
 * Wraps a complex array as a vector with element access, a length, a norm, left scalar
 * multiplication and in-place normalization.
 */
using System;
using System.Linq;
using System.Numerics;
namespace LinearAlgebra
{
    public partial class ComplexVector
    {
        private readonly Complex[] values;

        public ComplexVector(int dimension)
        {
            if (dimension < 1) throw new Exception("Dimension must be at least 1.");

            values = new Complex[dimension];
        }

        public ComplexVector(Complex[] elements)
        {
            if (elements.Length == 0) throw new Exception("Array has tot be at lest 1 element long.");

            // Copies the input, so the caller's array stays independent of the vector.
            values = elements.ToArray();
        }

        public Complex this[int i]
        {
            get => values[i];

            set => values[i] = value;
        }

        /// <summary>
        /// Square root of the vector multiplied by itself, keeping only the real part.
        /// </summary>
        public double Norm => Complex.Sqrt(this * this).Real;

        public int Length => values.Length;

        public static ComplexVector operator *(double scalar, ComplexVector v)
        {
            // Reuses the vector-times-scalar operator so either operand order works.
            return v * scalar;
        }

        public void Normalize()
        {
            Complex norm = Norm;

            for (int i = 0; i < Length; i++)
            {
                values[i] = values[i] / norm;
            }
        }
    }
}
