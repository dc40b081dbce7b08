/*
 * Factors a square complex matrix into lower and upper triangular parts in place, using Crout's
 * method with row pivoting scaled by each row's largest magnitude, so that linear systems can then
 * be solved against it. The constructor takes over the matrix's array and runs Decompose once.
 * Solve later copies a right-hand side and passes it through ForwardSubstitution then
 * BackSubstitution, which read the shared lu array and pivotIndices.
 */
using System;
using System.Numerics;
namespace LinearAlgebra
{
    public partial class ComplexLuDecomposition
    {
        private readonly int[] pivotIndices;
        private readonly Complex[,] lu;
        /// <summary>
        /// Any pivot whose magnitude falls below this value is replaced by it, so the later
        /// division by the pivot never divides by zero.
        /// </summary>
        private double tiny = 1e-20;
        
        // only for squares
        public ComplexLuDecomposition(ComplexMatrix matrix)
        {
            int rows = matrix.RowCount, cols = matrix.ColumnCount;

            if (rows != cols) throw new Exception("Row and column dimensions must be equal.");

            // Takes ownership of the matrix's array: the matrix is left holding null and cannot be
            // used afterwards.
            lu = matrix.TakeValues();

            pivotIndices = new int[Size];

            Decompose();
        }

        private int Size => lu.GetLength(0);

        public ComplexVector Solve(ComplexVector x)
        {
            if (x.Length != Size) throw new Exception("The length of the right hand side vector must be equal the matrix dimension.");

            var ret = new ComplexVector(x);

            ForwardSubstitution(ret);

            BackSubstitution(ret);

            return ret;
        }

        private void Decompose()
        {
            // Reciprocal of each row's largest element magnitude; a row [2, -4] gets 0.25.
            Complex[] scale = new Complex[Size];

            int pivotRow = 0;

            for (int row = 0; row < Size; row++)
            {
                Complex largest = 0;

                for (int column = 0; column < Size; column++)
                {
                    Complex magnitude = Complex.Abs(lu[row, column]);

                    if (Complex.Abs(magnitude) > Complex.Abs(largest)) largest = magnitude;
                }

                if (largest == 0) throw new Exception("The matrix is singular since it contains a row with zeros only.");

                scale[row] = 1 / largest;
            }

            for (int j = 0; j < Size; j++)
            {
                for (int i = 0; i < j; i++)
                {
                    var sum = lu[i, j];

                    for (int k = 0; k < i; k++) sum -= lu[i, k] * lu[k, j];

                    lu[i, j] = sum;
                }

                Complex largestPivot = 0;

                for (int i = j; i < Size; i++)
                {
                    var sum = lu[i, j];

                    for (int k = 0; k < j; k++) sum -= lu[i, k] * lu[k, j];

                    lu[i, j] = sum;

                    Complex weighted = scale[i] * Complex.Abs(sum);

                    // Weights each candidate by its row's scale so the pivot choice is not skewed
                    // by rows with large entries; with >=, ties go to the later row.
                    if (Complex.Abs(weighted) >= Complex.Abs(largestPivot))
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

                // Records which row was swapped into position j, for the substitution steps.
                pivotIndices[j] = pivotRow;

                if (Complex.Abs(lu[j, j]) < tiny) lu[j, j] = tiny;

                if (j != Size - 1)
                {
                    var factor = 1 / lu[j, j];

                    for (int i = j + 1; i < Size; i++) lu[i, j] = lu[i, j] * factor;
                }
            }
        }
    }
}
