using System;

namespace Numerics.Calculus
{
    /// <summary>
    /// Provides matrix algebra functionality.
    /// </summary>
    public static class MatrixOps
    {
        #region Public matrix manipulation methods.

        /// <summary>
        /// Transposes aan m by n matrix to an n by m matrix.
        /// </summary>
        /// <param name="matrix">The matrix to be transposed.</param>
        /// <returns>The transposed matrix.</returns>
        public static double[,] Transpose(double[,] matrix)
        {
            var rows = matrix.GetLength(0);
            var columns = matrix.GetLength(1);

            if (rows <= 0 || columns <= 0)
                throw new Exception("Row and column dimensions must be greater than zero.");

            var result = new double[columns, rows];

            for (var i = 0; i < rows; i++)
                for (var j = 0; j < columns; j++)
                    result[j, i] = matrix[i, j];

            return result;
        }

        /// <summary>
        /// Adds two given matrices elementwise.
        /// </summary>
        /// <param name="first">The first matrix.</param>
        /// <param name="second">The second matrix.</param>
        /// <returns>Matrix result of elementwise addition.</returns>
        public static double[,] Add(double[,] first, double[,] second)
        {
            var rows = first.GetLength(0);
            var columns = first.GetLength(1);
            var secondRows = second.GetLength(0);
            var secondColumns = second.GetLength(1);

            if (rows != secondRows || columns != secondColumns)
                throw new Exception("Matrix dimensions mut match.");

            var result = new double[rows, columns];

            for (var i = 0; i < rows; i++)
                for (var j = 0; j < columns; j++)
                    result[i, j] = first[i, j] + second[i, j];

            return result;
        }

        /// <summary>
        /// Subtracts a given matrix from another one elementwise.
        /// </summary>
        /// <param name="first">The matrix from which to subtract.</param>
        /// <param name="second">The matrix to be substracted.</param>
        /// <returns>The elementwise result matrix.</returns>
        public static double[,] Subtract(double[,] first, double[,] second)
        {
            var rows = first.GetLength(0);
            var columns = first.GetLength(1);
            var secondRows = second.GetLength(0);
            var secondColumns = second.GetLength(1);

            if (rows != secondRows || columns != secondColumns)
                throw new Exception("Matrix dimensions mut match.");

            var result = new double[rows, columns];

            for (var i = 0; i < rows; i++)
                for (var j = 0; j < columns; j++)
                    result[i, j] = first[i, j] - second[i, j];

            return result;
        }

        /// <summary>
        /// Multiplies two given matrices.
        /// </summary>
        /// <param name="first">The first matrix.</param>
        /// <param name="second">The second matrix.</param>
        /// <returns>Matrix product.</returns>
        public static double[,] Multiply(double[,] first, double[,] second)
        {
            var rows = first.GetLength(0);
            var columns = first.GetLength(1);
            var secondRows = second.GetLength(0);
            var secondColumns = second.GetLength(1);

            if (secondRows != columns)
                throw new Exception("The number of rows of the second matrix must be equal to the number of columns of the first matrix.");

            var result = new double[rows, secondColumns];

            for (var i = 0; i < rows; i++)
                for (var j = 0; j < secondColumns; j++)
                {
                    // The result starts at zero already; this reset is kept with the sum below.
                    result[i, j] = 0.0;

                    // secondRows equals columns because of the check above, so k runs over the
                    // shared inner dimension.
                    for (var k = 0; k < secondRows; k++)
                        result[i, j] += first[i, k] * second[k, j];
                }

            return result;
        }

        /// <summary>
        /// Inverts a given matrix.
        /// </summary>
        /// <param name="matrix">The matrix to be inverted.</param>
        /// <returns>The inverse matrix.</returns>
        public static double[,] Invert(double[,] matrix)
        {
            var rows = matrix.GetLength(0);
            var columns = matrix.GetLength(1);

            if (rows <= 0 || columns <= 0)
                throw new Exception("Row and column dimensions must be greater than zero.");

            if (rows != columns)
                throw new Exception("Row and column dimensions must be equal.");

            // Any failure while decomposing or solving, including an all-zero row, is rethrown
            // with a common prefix; the original exception type and stack trace are lost.
            try
            {
                var solver = new LuSolver(matrix);
                var inverse = new double[rows, rows];

                // Column c of the inverse is the solution for the c-th unit vector. The matrix is
                // decomposed once and reused for every column.
                for (var column = 0; column < rows; column++)
                {
                    var unit = new double[rows];
                    unit[column] = 1.0;
                    var solution = solver.Solve(unit);

                    for (var row = 0; row < rows; row++)
                        inverse[row, column] = solution[row];
                }

                return inverse;
            }
            catch (Exception ex)
            {
                throw new Exception("Matrix inversion failed. " + ex.Message);
            }
        }

        /// <summary>
        /// Multiples the inverse of one given matrix with another given matrix.
        /// </summary>
        /// <param name="first">The matrix to invert.</param>
        /// <param name="second">The matrix to be multiplied with the inverse of the previous matrix.</param>
        /// <returns>The result matrix of the matrix computation.</returns>
        public static double[,] InverseMultiply(double[,] first, double[,] second)
        {
            var rows = first.GetLength(0);
            var columns = first.GetLength(1);
            var secondRows = second.GetLength(0);
            var secondColumns = second.GetLength(1);

            if (secondRows != columns)
                throw new Exception("The number of rows of the second matrix must be equal to the number of columns of the first matrix.");

            // This dimension check comes after the row comparison, so an empty second matrix with
            // a wrong row count reports the mismatch message instead.
            if (rows <= 0 || columns <= 0 || secondRows <= 0 || secondColumns <= 0)
                throw new Exception("Row and column dimensions must be greater than zero.");

            if (rows != columns)
                throw new Exception("Row and column dimensions of the first matrix must be equal.");

            try
            {
                var solver = new LuSolver(first);
                var result = new double[rows, secondColumns];

                // Each column of the second matrix is solved against the same decomposition, which
                // gives first⁻¹·second without forming the inverse.
                for (var column = 0; column < secondColumns; column++)
                {
                    var rhs = new double[rows];

                    for (var row = 0; row < rows; row++)
                        rhs[row] = second[row, column];

                    var solution = solver.Solve(rhs);

                    for (var row = 0; row < rows; row++)
                        result[row, column] = solution[row];
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Matrix inversion failed. " + ex.Message);
            }
        }

        /// <summary>
        /// Computes the pseudo inverse of a given matrix.
        /// </summary>
        /// <param name="matrix">The matrix of which to compute the pseudo inverse.</param>
        /// <returns>The pseudo inverse matrix.</returns>
        public static double[,] PseudoInverse(double[,] matrix)
        {
            var rows = matrix.GetLength(0);
            var columns = matrix.GetLength(1);

            if (rows <= 0 || columns <= 0)
                throw new Exception("Row and column dimensions must be greater than zero.");

            var transposed = Transpose(matrix);

            // Computes (AᵀA)⁻¹Aᵀ, the left pseudo inverse. It needs AᵀA to be non-singular, so A
            // must have full column rank. For a 3x2 A, AᵀA is 2x2 and the result is 2x3.
            return InverseMultiply(Multiply(transposed, matrix), transposed);
        }
        #endregion

        #region Computation of a square matrix based on a vector.
        /// <summary>
        /// Computes the outer product of a given vector
        /// </summary>
        /// <param name="vector">The vector from which to build the square matrix.</param>
        /// <returns>The matrix resulting from the outer product.</returns>
        public static double[,] SelfOuterProduct(double[] vector)
        {
            var length = vector.Length;
            var result = new double[length, length];

            for (var i = 0; i < length; i++)
            {
                // Only the lower triangle is computed, then mirrored, because v·vᵀ is symmetric.
                for (var j = 0; j < i; j++)
                {
                    var product = vector[i] * vector[j];
                    result[i, j] = product;
                    result[j, i] = product;
                }

                result[i, i] = vector[i] * vector[i];
            }

            return result;
        }

        /// <summary>
        /// Computes a matrix from the outer product of two given vectors.
        /// </summary>
        /// <param name="first">The first vector.</param>
        /// <param name="second">The second vector.</param>
        /// <returns>The outer product matrix of the two vectors.</returns>
        public static double[,] OuterProduct(double[] first, double[] second)
        {
            var firstLength = first.Length;
            var secondLength = second.Length;

            var result = new double[firstLength, secondLength];

            for (var i = 0; i < firstLength; i++)
                for (var j = 0; j < secondLength; j++)
                    result[i, j] = first[i] * second[j];

            return result;
        }

        /// <summary>
        /// Computes the symmetric outer product of two vectors.
        /// </summary>
        /// <param name="first">The first vector.</param>
        /// <param name="second">The second vector.</param>
        /// <returns>The symmetric outer product of the two vectors.</returns>
        public static double[,] SymmetricProduct(double[] first, double[] second)
        {
            var firstLength = first.Length;
            var secondLength = second.Length;

            if (firstLength != secondLength)
                throw new Exception("The two vectors must have the same length.");

            var result = new double[firstLength, firstLength];

            for (var i = 0; i < firstLength; i++)
            {
                for (var j = 0; j < i; j++)
                {
                    // Entry (i,j) is a_i·b_j + b_i·a_j, i.e. a·bᵀ + b·aᵀ, so the diagonal is
                    // 2·a_i·b_i. For a=(1,2), b=(3,4) the off-diagonal is 1·4+3·2=10.
                    var product = first[i] * second[j] + second[i] * first[j];
                    result[i, j] = product;
                    result[j, i] = product;
                }

                result[i, i] = 2.0 * first[i] * second[i];
            }

            return result;
        }

        /// <summary>
        /// Combines a square matrix with the outer product of a given vector.
        /// </summary>
        /// <param name="matrix">The input matrix.</param>
        /// <param name="vector">The input vector.</param>
        /// <param name="subtract">If true, the outer product is subtracted from the matrix; otherwise it is added.</param>
        /// <returns>The resulting matrix created from the matrix-vector combination.</returns>
        public static double[,] RankOneUpdate(double[,] matrix, double[] vector, bool subtract)
        {
            var rows = matrix.GetLength(0);
            var columns = matrix.GetLength(1);

            if (rows != columns)
                throw new Exception("The matrix must be quadratic.");

            if (vector.Length != rows)
                throw new Exception("The vector length must be equal to the number of matrix rows or columns.");

            if (subtract)
            {
                return Subtract(matrix, SelfOuterProduct(vector));
            }
            else
            {
                return Add(matrix, SelfOuterProduct(vector));
            }
        }

        /// <summary>
        /// Constructs a matrix from the outer product of one given vector combined with another given vector together with a given matrix.
        /// </summary>
        /// <param name="matrix">The matrix to be combined with.</param>
        /// <param name="first">The first vector.</param>
        /// <param name="second">The second vector.</param>
        /// <param name="subtract">If true, the outer product is subtracted from the matrix; otherwise it is added.</param>
        /// <returns>The matrix of the combination of a matrix with the outer product of two vectors.</returns>
        public static double[,] GeneralRankOneUpdate(double[,] matrix, double[] first, double[] second, bool subtract)
        {
            var rows = matrix.GetLength(0);
            var columns = matrix.GetLength(1);

            // This version does not require a square matrix; a rows-by-columns matrix needs first
            // of length rows and second of length columns.
            if (rows != first.Length)
                throw new Exception("The length of the first vector must be equal to the number of matrix rows.");

            if (columns != second.Length)
                throw new Exception("The length of the second vector must be equal to the number of matrix columns.");

            if (subtract)
            {
                return Subtract(matrix, OuterProduct(first, second));
            }
            else
            {
                return Add(matrix, OuterProduct(first, second));
            }
        }

        /// <summary>
        /// Constructs a matrix from the symmetric outer product of two given vectors together with a given square matrix.
        /// </summary>
        /// <param name="matrix">The matrix to be combined with.</param>
        /// <param name="first">The first vector.</param>
        /// <param name="second">The second vector.</param>
        /// <param name="subtract">If true, the symmetric outer product is subtracted from the matrix; otherwise it is added.</param>
        /// <returns>The matrix of the combination of a matrix with the symmetric outer product of two vectors.</returns>
        public static double[,] SymmetricRankUpdate(double[,] matrix, double[] first, double[] second, bool subtract)
        {
            var rows = matrix.GetLength(0);
            var columns = matrix.GetLength(1);

            if (rows != columns)
                throw new Exception("The matrix must be quadratic.");

            if (rows != first.Length)
                throw new Exception("The length of the first vector must be equal to the number of matrix rows or columns.");

            if (columns != second.Length)
                throw new Exception("The length of the second vector must be equal to the number of matrix rows or columns.");

            if (subtract)
            {
                return Subtract(matrix, SymmetricProduct(first, second));
            }
            else
            {
                return Add(matrix, SymmetricProduct(first, second));
            }
        }
        #endregion
    }
}
