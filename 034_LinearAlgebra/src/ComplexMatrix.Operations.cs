using System;
using System.Numerics;
namespace LinearAlgebra
{
    public partial class ComplexMatrix
    {
        /// <summary>
        /// Factors a copy, since the decomposition takes over the storage of the matrix it is given.
        /// </summary>
        private static Complex ComputeDeterminant(ComplexMatrix matrix)
        {
            return new ComplexLuDecomposition(new ComplexMatrix((Complex[,])matrix.values.Clone())).ComputeDeterminant();
        }
    }
}
