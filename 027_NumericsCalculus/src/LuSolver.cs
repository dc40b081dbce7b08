using System;

namespace Numerics.Calculus
{
    /// <summary>
    /// Provides LU-decomposition (LUD) capabilities based on a quadratic matrix stored in a 2D array of type double.
    /// </summary>
    public class LuSolver
    {
        #region Private memebrs

        /// <summary>
        /// The decomposed matrix.
        /// </summary>
        private readonly double[,] _decomposed;

        /// <summary>
        /// Internal vector needed for decomposition.
        /// </summary>
        private readonly int[] _pivots;

        /// <summary>
        /// Value of small matrix elements on the main diagonal to eliminate singularity.
        /// </summary>
        private readonly double _tiny = 1E-20;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance from a quadratic 2D array of type double.
        /// </summary>
        /// <param name="matrix">The array that represents a quadratic matrix.</param>
        public LuSolver(double[,] matrix)
        {
            var rows = matrix.GetLength(0);
            var columns = matrix.GetLength(1);

            if (rows <= 0 || columns <= 0)
            {
                throw new Exception("Row and column dimensions must be greater than zero.");
            }

            if (rows != columns)
            {
                throw new Exception("Row and column dimensions must be equal.");
            }

            // The input is cloned so that decomposition, which overwrites the array in place,
            // leaves the caller's matrix unchanged.
            _decomposed = (double[,])matrix.Clone();
            _pivots = new int[Size];

            Decompose();
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Solves the LU-decomposed matrix for a given right-hand-side (rhs) vector.
        /// </summary>
        /// <param name="rhs">The rhs vector.</param>
        /// <returns>The soltuion of the linear system.</returns>
        public double[] Solve(double[] rhs)
        {
            if (rhs.Length != Size)
            {
                throw new Exception("The length of the right hand side vector must be equal the matrix dimension.");
            }

            // Both substitutions work in place, so a copy keeps the caller's vector unchanged.
            var solution = (double[])rhs.Clone();
            ForwardSubstitution(solution);
            BackSubstitution(solution);
            return solution;
        }

        #endregion

        #region Private methos (matrix decomposition)

        /// <summary>
        /// Executes the matrix decomposition.
        /// </summary>
        private void Decompose()
        {
            var scaling = new double[Size];
            int i,
                j,
                k;
            var pivotRow = 0;

            // Each row's scaling factor is the reciprocal of its largest absolute entry, so pivot
            // choice compares entries relative to their row. For a row (2, -8, 4) the factor is
            // 1/8.
            for (i = 0; i < Size; i++)
            {
                var largest = 0.0;

                for (j = 0; j < Size; j++)
                {
                    var absValue = System.Math.Abs(_decomposed[i, j]);
                    if (absValue > largest)
                    {
                        largest = absValue;
                    }
                }

                if (largest == 0.0)
                {
                    throw new Exception("The matrix is singular since it contains a row with zeros only.");
                }

                scaling[i] = 1.0 / largest;
            }

            // Crout's method: column by column, the upper part is filled above the diagonal and
            // the lower part on and below it, reusing entries already finished in earlier columns.
            for (j = 0; j < Size; j++)
            {
                for (i = 0; i < j; i++)
                {
                    var sum = _decomposed[i, j];
                    for (k = 0; k < i; k++)
                        sum -= _decomposed[i, k] * _decomposed[k, j];

                    _decomposed[i, j] = sum;
                }

                var largest = 0.0;

                for (i = j; i < Size; i++)
                {
                    var sum = _decomposed[i, j];

                    for (k = 0; k < j; k++)
                        sum -= _decomposed[i, k] * _decomposed[k, j];

                    _decomposed[i, j] = sum;

                    var temp = scaling[i] * System.Math.Abs(sum);

                    // Using >= means that on a tie the later row wins, and a column of zeros still
                    // yields a valid pivot row.
                    if (temp >= largest)
                    {
                        pivotRow = i;
                        largest = temp;
                    }
                }

                if (j != pivotRow)
                {
                    for (k = 0; k < Size; k++)
                    {
                        var temp = _decomposed[pivotRow, k];
                        _decomposed[pivotRow, k] = _decomposed[j, k];
                        _decomposed[j, k] = temp;
                    }

                    // Only the pivot row's factor needs replacing; row j's old factor is never
                    // read again after column j.
                    scaling[pivotRow] = scaling[j];
                }

                // The row swap is recorded here and replayed in the same order on the right-hand
                // side during forward substitution.
                _pivots[j] = pivotRow;

                // A pivot that is zero or nearly zero is replaced by 1E-20, so a singular matrix
                // gives huge values instead of a division by zero.
                if (System.Math.Abs(_decomposed[j, j]) < _tiny)
                {
                    _decomposed[j, j] = _tiny;
                }

                // The last column has no entries below the diagonal to divide.
                if (j != Size - 1)
                {
                    // Lower-triangle entries are divided by the pivot, which gives L a unit
                    // diagonal that is never stored.
                    var temp = 1.0 / _decomposed[j, j];
                    for (i = j + 1; i < Size; i++)
                        _decomposed[i, j] *= temp;
                }
            }
        }

        /// <summary>
        /// Executes the forward solution of the decomposed matrix in combination with a given rhs vecotr.
        /// </summary>
        /// <param name="rhs">The rhs vector.</param>
        private void ForwardSubstitution(double[] rhs)
        {
            double sum;
            int j,
                pivotIndex;
            var firstNonZero = 0;
            // Each step applies the recorded row swap before subtracting, so the swaps must be
            // replayed in the order of the decomposition.
            for (var i = 0; i < Size; i++)
            {
                pivotIndex = _pivots[i];
                sum = rhs[pivotIndex];
                rhs[pivotIndex] = rhs[i];

                // firstNonZero is the one-based index of the first nonzero entry after swapping.
                // Leading zero entries contribute nothing, so the inner sum starts there; zero
                // means none has been seen yet.
                if (firstNonZero != 0)
                {
                    for (j = firstNonZero - 1; j < i; j++)
                        sum -= _decomposed[i, j] * rhs[j];
                }
                else if (sum != 0)
                {
                    firstNonZero = i + 1;
                }

                rhs[i] = sum;
            }
        }

        /// <summary>
        /// Executes the backward solution of the decomposed matrix in combination with a given rhs vecotr.
        /// </summary>
        /// <param name="rhs">The rhs vector.</param>
        private void BackSubstitution(double[] rhs)
        {
            var i = Size - 1;
            double sum;
            int j;
            // Back substitution runs from the last row upward, because each row needs the
            // solutions of the rows below it.
            for (; i >= 0; i--)
            {
                sum = rhs[i];
                for (j = i + 1; j < Size; j++)
                    sum -= _decomposed[i, j] * rhs[j];

                rhs[i] = sum / _decomposed[i, i];
            }
        }

        #endregion

        #region Private memeber languague shortcuts

        /// <summary>
        /// Size is zero only while _decomposed is unset; the constructor assigns it before the
        /// first use.
        /// </summary>
        private int Size => _decomposed != null ? _decomposed.GetLength(0) : 0;

        #endregion
    }
}
