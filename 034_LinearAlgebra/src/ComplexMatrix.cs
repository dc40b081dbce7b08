/*
 * Wraps a two-dimensional complex array as a matrix with element access, dimensions, a determinant
 * and in-place transposition. TakeValues hands the backing array to another class and leaves the
 * matrix empty.
 */
using System;
using System.Numerics;
namespace LinearAlgebra
{
    public partial class ComplexMatrix
    {
        private Complex[,] values;

        /// <summary>
        /// Keeps the caller's array itself, not a copy, so later changes to that array show through
        /// the matrix.
        /// </summary>
        public ComplexMatrix(Complex[,] elements)
        {
            if (elements.GetLength(0) == 0 || elements.GetLength(1) == 0) throw new 
                Exception("The number of rows and columns must be greater then 0.");

            values = elements;
        }

        public ComplexMatrix(int rows, int columns)
        {
            if (rows < 1 || columns < 1) throw new Exception("The number of rows and columns must be greater then 0.");

            values = new Complex[rows, columns];
        }

        public Complex this[int i, int j]
        {
            get => values[i, j];

            set => values[i, j] = value;
        }

        // number of rows
        public int RowCount => values.GetLength(0);

        // number of columns
        public int ColumnCount => values.GetLength(1);

        /// <summary>
        /// Recomputed on every read.
        /// </summary>
        public Complex Determinant => ComputeDeterminant(this);

        public void Transpose()
        {
            // A non-square matrix needs a new array with swapped dimensions; a 2x3 matrix becomes
            // 3x2.
            if (ColumnCount != RowCount)
            {
                int rows = values.GetLength(0), columns = values.GetLength(1);

                Complex[,] transposed = new Complex[columns, rows];

                for (int row = 0; row < rows; row++)
                {
                    for (int column = 0; column < columns; column++) transposed[column, row] = values[row, column];
                }

                values = transposed;

                return;
            }

            // Square case swaps in place; visiting only columns below the diagonal swaps each pair
            // once instead of twice, which would undo it.
            for (int row = 0; row < values.GetLength(0); row++)
            {
                for (int column = 0; column < row; column++)
                {
                    var tmp = values[row, column];

                    values[row, column] = values[column, row];

                    values[column, row] = tmp;
                }
            }
        }

        /// <summary>
        /// After this call the field is null, so any indexer or dimension access throws.
        /// </summary>
        internal Complex[,] TakeValues()
        {
            var ret = values;

            values = null;

            return ret;
        }
    }
}
