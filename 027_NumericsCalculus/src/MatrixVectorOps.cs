using System;

namespace Numerics.Calculus
{
    /// <summary>
    /// Provides centrie linear algebra functionality.
    /// </summary>
    public static class MatrixVectorOps
    {
        #region Public vector manipulation methos.

        /// <summary>
        /// Multiplies a given vector with a matrix.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="vector">The vector.</param>
        /// <returns>The result of the vector-matrix multiplication.</returns>
        public static double[] MatrixVectorProduct(double[,] matrix, double[] vector)
        {
            var rows = matrix.GetLength(0);
            var columns = matrix.GetLength(1);

            if (rows <= 0 || columns <= 0)
                throw new Exception("Row and column dimensions must be greater than zero.");

            if (vector.Length != columns)
                throw new Exception("Number of vector elements must be equal to the number of matrix columns");

            var result = new double[rows];

            for (var i = 0; i < rows; i++)
            {
                // Each entry is reset before its dot product is summed.
                result[i] = 0.0;

                for (var j = 0; j < columns; j++)
                    result[i] += matrix[i, j] * vector[j];
            }

            return result;
        }

        /// <summary>
        /// Multiplies the inverse of a given matrix with a given vector, i.e. solves the linear system.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="vector">The vector.</param>
        /// <returns>The result vector of the computation.</returns>
        public static double[] SolveLinearSystem(double[,] matrix, double[] vector)
        {
            var rows = matrix.GetLength(0);
            var columns = matrix.GetLength(1);

            if (rows != columns)
                throw new Exception("The matrix must be quadratic.");

            if (rows != vector.Length)
                throw new Exception("The vector length must be eual to the number of matrix rows or columns.");

            // Failures from the solver are rethrown with the prefix "Matrix inversion failed."
            // even though no inverse is formed.
            try
            {
                var solver = new LuSolver(matrix);

                return solver.Solve(vector);
            }
            catch (Exception ex)
            {
                throw new Exception("Matrix inversion failed. " + ex.Message);
            }
        }

        #endregion
    }
}
