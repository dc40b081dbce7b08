/*
 * Computes an in-place LU factorization of a square real matrix by Crout's method with partial
 * pivoting scaled by row size. The constructor claims the matrix's array, leaving the matrix
 * unusable, and factors it immediately. Solve copies each right-hand side and runs
 * ForwardSubstitution then BackSubstitution over the stored factors and pivotIndices, so one
 * factorization serves many solves.
 */
using System;
namespace LinearAlgebra
{
    public partial class LuDecomposition
    {
        private const double Tiny = 1e-20;

        private readonly int[] pivotIndices;

        private readonly double[,] lu;

        // only for squares
        public LuDecomposition(RealMatrix matrix)
        {
            int rows = matrix.RowCount, cols = matrix.ColumnCount;

            if (rows != cols) throw new Exception("Row and column dimensions must be equal.");

            lu = matrix.TakeValues();

            pivotIndices = new int[Size];

            Decompose();
        }

        private int Size => lu.GetLength(0);

        public RealVector Solve(RealVector x)
        {
            if (x.Length != Size) throw new Exception("The length of the right hand side vector must be equal the matrix dimension.");

            var ret = new RealVector(x);

            ForwardSubstitution(ret);

            BackSubstitution(ret);

            return ret;
        }

        private void Decompose()
        {
            // Holds 1 over each row's largest absolute entry, so rows on different scales compare
            // fairly when pivoting.
            double[] scale = new double[Size];

            int pivotRow = 0;

            for (int row = 0; row < Size; row++)
            {
                double largest = 0;

                for (int column = 0; column < Size; column++)
                {
                    var magnitude = Math.Abs(lu[row, column]);

                    if (magnitude > largest) largest = magnitude;
                }

                // An all-zero row makes the matrix singular and would also make the scale division
                // infinite.
                if (largest == 0) throw new Exception("The matrix is singular since it contains a row with zeros only.");

                scale[row] = 1 / largest;
            }

            for (int j = 0; j < Size; j++)
            {
                // Upper-triangle entries of column j above the diagonal, each reduced by products
                // of already finished entries.
                for (int i = 0; i < j; i++)
                {
                    var sum = lu[i, j];

                    for (int k = 0; k < i; k++) sum -= lu[i, k] * lu[k, j];

                    lu[i, j] = sum;
                }

                double largestPivot = 0;

                for (int i = j; i < Size; i++)
                {
                    var sum = lu[i, j];

                    for (int k = 0; k < j; k++) sum -= lu[i, k] * lu[k, j];

                    lu[i, j] = sum;

                    var weighted = scale[i] * Math.Abs(sum);

                    // Example: candidates 3 with scale 1/6 (weight 0.5) and 2 with scale 1/2
                    // (weight 1); the row holding 2 wins.
                    if (weighted >= largestPivot)
                    {
                        pivotRow = i;

                        largestPivot = weighted;
                    }
                }

                if (j != pivotRow)
                {
                    for (int k = 0; k < Size; k++)
                    {
                        var temp = lu[pivotRow, k];

                        lu[pivotRow, k] = lu[j, k];

                        lu[j, k] = temp;
                    }

                    scale[pivotRow] = scale[j];
                }

                pivotIndices[j] = pivotRow;

                // Avoids dividing by zero below when the matrix is singular or nearly so.
                if (Math.Abs(lu[j, j]) < Tiny) lu[j, j] = Tiny;

                // The last column has no entries below the diagonal to divide.
                if (j != Size - 1)
                {
                    var factor = 1 / lu[j, j];

                    for (int i = j + 1; i < Size; i++) lu[i, j] = lu[i, j] * factor;
                }
            }
        }
    }
}
