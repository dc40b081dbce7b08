using System;
using System.Numerics;
namespace LinearAlgebra
{
    public partial class ComplexLuDecomposition
    {
        /// <summary>
        /// Solves L y = P b in place, applying the row swaps recorded in pivotIndices on the way.
        /// </summary>
        private void ForwardSubstitution(ComplexVector b)
        {
            for (int i = 0; i < Size; i++)
            {
                int pivot = pivotIndices[i];

                var sum = b[pivot];

                b[pivot] = b[i];

                for (int j = 0; j < i; j++) sum -= lu[i, j] * b[j];

                b[i] = sum;
            }
        }

        /// <summary>
        /// Solves U x = y in place.
        /// </summary>
        private void BackSubstitution(ComplexVector b)
        {
            for (int i = Size - 1; i >= 0; i--)
            {
                var sum = b[i];

                for (int j = i + 1; j < Size; j++) sum -= lu[i, j] * b[j];

                b[i] = sum / lu[i, i];
            }
        }

        /// <summary>
        /// The product of U's diagonal, with the sign flipped for each row swap.
        /// </summary>
        internal Complex ComputeDeterminant()
        {
            Complex determinant = 1;

            for (int j = 0; j < Size; j++)
            {
                determinant *= lu[j, j];

                if (pivotIndices[j] != j) determinant = -determinant;
            }

            return determinant;
        }
    }
}
