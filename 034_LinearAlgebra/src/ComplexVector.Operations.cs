using System;
using System.Numerics;
namespace LinearAlgebra
{
    public partial class ComplexVector
    {
        public ComplexVector(ComplexVector other) : this(other.values)
        {
        }

        /// <summary>
        /// The dot product (the left operand conjugated, so v * v is the squared norm).
        /// </summary>
        public static Complex operator *(ComplexVector left, ComplexVector right)
        {
            if (left.Length != right.Length) throw new Exception("The vector dimensions must match.");

            Complex sum = 0;

            for (int i = 0; i < left.Length; i++) sum += Complex.Conjugate(left[i]) * right[i];

            return sum;
        }

        public static ComplexVector operator *(ComplexVector v, double scalar)
        {
            var ret = new ComplexVector(v);

            for (int i = 0; i < ret.Length; i++) ret[i] = ret[i] * scalar;

            return ret;
        }
    }
}
