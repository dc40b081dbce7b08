using System;

namespace Numerics.Calculus
{
    /// <summary>
    /// Provides numerical vector computations.
    /// </summary>
    public static class VectorOps
    {
        #region Public methods

        /// <summary>
        /// Computes the magnitude of a given vector.
        /// </summary>
        /// <param name="vector">The vector of which the magnitude has to be computed.</param>
        /// <returns>The magnitude of the vector.</returns>
        public static double Norm(double[] vector)
        {
            // The norm is the square root of the dot product with itself; (3,4) gives 5.
            return System.Math.Sqrt(DotProduct(vector, vector));
        }

        /// <summary>
        /// Normalizes a given vector.
        /// </summary>
        /// <param name="vector">The vector to be normalized.</param>
        /// <returns>The normalized vector.</returns>
        public static double[] Normalize(double[] vector)
        {
            var result = new double[vector.Length];
            // A zero vector has norm 0, so every entry becomes NaN; no check is made.
            var norm = Norm(vector);

            for (var i = 0; i < vector.Length; i++)
            {
                result[i] = vector[i] / norm;
            }

            return result;
        }

        /// <summary>
        /// Computes the inner product of two given vectors.
        /// </summary>
        /// <param name="first">The first vector.</param>
        /// <param name="second">The second vector.</param>
        /// <returns>The inner product of the input vectors.</returns>
        public static double DotProduct(double[] first, double[] second)
        {
            if (first.Length != second.Length)
                throw new Exception("Number of vector elements must match.");

            var sum = 0.0;

            for (var i = 0; i < first.Length; i++)
            {
                sum += first[i] * second[i];
            }

            return sum;
        }

        /// <summary>
        /// Multiplies a given vector with a scalar to another vector.
        /// </summary>
        /// <param name="vector">The vector to be multiplied.</param>
        /// <param name="factor">The scalar.</param>
        /// <returns>The result vector of the multiplication of the vector with a scalar.</returns>
        public static double[] Scaled(double[] vector, double factor)
        {
            // A new array is returned and the input is left unchanged, unlike ScaleInPlace.
            var result = new double[vector.Length];

            for (var i = 0; i < vector.Length; i++)
            {
                result[i] = factor * vector[i];
            }

            return result;
        }

        /// <summary>
        /// Multiplies a given vector with a scalar on the same vector, i.e. the vector gets changed.
        /// </summary>
        /// <param name="vector">The vector to be changed.</param>
        /// <param name="factor">The scalar.</param>
        public static void ScaleInPlace(double[] vector, double factor)
        {
            for (var i = 0; i < vector.Length; i++)
            {
                vector[i] *= factor;
            }
        }

        /// <summary>
        /// Adds two given vectors elementwise.
        /// </summary>
        /// <param name="first">The first vector.</param>
        /// <param name="second">The second vector.</param>
        /// <returns>A vector resulting from the elementwise addition of the two given vectors.</returns>
        public static double[] Add(double[] first, double[] second)
        {
            if (first.Length != second.Length)
                throw new Exception("Number of vector elements must match.");

            var result = new double[first.Length];

            for (var i = 0; i < first.Length; i++)
            {
                result[i] = first[i] + second[i];
            }

            return result;
        }

        /// <summary>
        ///  Adds one vector to another vector, i.e. the first vector gets changed.
        /// </summary>
        /// <param name="target">The vector to which to add another vector.</param>
        /// <param name="addend">The vector be added to the first vector.</param>
        public static void AddInPlace(double[] target, double[] addend)
        {
            if (target.Length != addend.Length)
                throw new Exception("Number of vector elements must match.");

            // Writes into target; if both arguments are the same array, each entry is doubled.
            for (var i = 0; i < target.Length; i++)
            {
                target[i] += addend[i];
            }
        }

        /// <summary>
        /// Substracts one vector from another one elementwise.
        /// </summary>
        /// <param name="first">The vector from which to subtract.</param>
        /// <param name="second">The vector to be substracted.</param>
        /// <returns>The result vector from the elementwise subtraction of one vector from another one.</returns>
        public static double[] Subtract(double[] first, double[] second)
        {
            if (first.Length != second.Length)
                throw new Exception("Number of vector elements must match.");

            var result = new double[first.Length];

            for (var i = 0; i < first.Length; i++)
            {
                result[i] = first[i] - second[i];
            }

            return result;
        }

        /// <summary>
        /// Substracts a vector from another vector, i.e. the first vector gets modified.
        /// </summary>
        /// <param name="target">The vector from which the other vector should be substracted.</param>
        /// <param name="subtrahend">The vector to be substracted from the other vector.</param>
        public static void SubtractInPlace(double[] target, double[] subtrahend)
        {
            if (target.Length != subtrahend.Length)
                throw new Exception("Number of vector elements must match.");

            for (var i = 0; i < target.Length; i++)
            {
                target[i] -= subtrahend[i];
            }
        }

        #endregion
    }
}
