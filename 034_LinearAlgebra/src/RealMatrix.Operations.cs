using System;

namespace LinearAlgebra
{
    public partial class RealMatrix
    {
        /// <summary>
        /// Factors a copy, since the decomposition takes over the storage of the matrix it is given.
        /// </summary>
        private static double ComputeDeterminant(RealMatrix matrix)
        {
            return new LuDecomposition(new RealMatrix((double[,])matrix.values.Clone())).ComputeDeterminant();
        }
    }
}
