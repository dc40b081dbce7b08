using System;
using System.Numerics;
using LinearAlgebra;
using Xunit;

namespace Tests
{
    public class LinearAlgebraTests
    {
        private static readonly double[,] A = { { 0, 2, 1 }, { 1, -2, -3 }, { -1, 1, 2 } };

        [Fact]
        public void RealLuDecompositionSolvesAndMatrixGivesItsDeterminant()
        {
            var expected = new RealVector(new[] { 1.0, -2.0, 3.0 });
            var rhs = new RealVector(3);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    rhs[i] += A[i, j] * expected[j];

            var matrix = new RealMatrix((double[,])A.Clone());
            // 0*(-4+3) - 2*(2-3) + 1*(1-2) = 1
            Assert.Equal(1.0, matrix.Determinant, 12);
            Assert.Equal(3, matrix.RowCount);

            var solution = new LuDecomposition(matrix).Solve(rhs);
            for (int i = 0; i < 3; i++) Assert.Equal(expected[i], solution[i], 10);
            Assert.Equal(Math.Sqrt(14), expected.Norm, 12);
            Assert.Throws<Exception>(() => new LuDecomposition(new RealMatrix(2, 3)));
        }

        [Fact]
        public void ComplexLuDecompositionSolvesAndNormUsesTheConjugate()
        {
            var a = new Complex[,] { { new Complex(0, 1), 2 }, { 1, new Complex(3, -1) } };
            var expected = new ComplexVector(new[] { new Complex(1, 1), new Complex(-2, 0.5) });
            var rhs = new ComplexVector(2);
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 2; j++)
                    rhs[i] += a[i, j] * expected[j];

            var matrix = new ComplexMatrix((Complex[,])a.Clone());
            var determinant = a[0, 0] * a[1, 1] - a[0, 1] * a[1, 0];
            Assert.Equal(determinant.Real, matrix.Determinant.Real, 12);
            Assert.Equal(determinant.Imaginary, matrix.Determinant.Imaginary, 12);

            var solution = new ComplexLuDecomposition(matrix).Solve(rhs);
            for (int i = 0; i < 2; i++) Assert.True(Complex.Abs(expected[i] - solution[i]) < 1e-10);
            Assert.Equal(Math.Sqrt(2 + 4.25), expected.Norm, 12);
        }
    }
}
