using System;
using System.Linq.Expressions;
using Numerics.Calculus;
using Xunit;

namespace Tests
{
    public class NumericsCalculusTests
    {
        private static readonly ParameterExpression X = Expression.Parameter(typeof(double[]), "x");

        [Fact]
        public void GradientOfComposedFunctionMatchesCentralDifferences()
        {
            // f(x, y) = x * y + exp(x) + sqrt(y)
            var x = new VariableFunction(2, 0, X);
            var y = new VariableFunction(2, 1, X);
            var f = new SumFunction(new SumFunction(new ProductFunction(x, y, X), new ExpFunction(x, X), X), new SqrtFunction(y, X), X);
            var point = new[] { 0.7, 2.5 };

            Assert.Equal(point[0] * point[1] + Math.Exp(point[0]) + Math.Sqrt(point[1]), f.Evaluate(point), 12);
            var analytic = f.Gradient(point);
            var numeric = new NumericalGradient(f).Gradient(point);
            Assert.Equal(point[1] + Math.Exp(point[0]), analytic[0], 12);
            Assert.Equal(point[0] + 0.5 / Math.Sqrt(point[1]), analytic[1], 12);
            Assert.Equal(analytic[0], numeric[0], 6);
            Assert.Equal(analytic[1], numeric[1], 6);
        }

        [Fact]
        public void FunctionSumAddsAllTermsAndRejectsMismatchedDimensions()
        {
            var x = new VariableFunction(2, 0, X);
            var y = new VariableFunction(2, 1, X);
            var c = new ConstantFunction(2, 3, X);
            var sum = new FunctionSum(new System.Collections.Generic.List<DifferentiableFunction> { x, y, c }, X);
            Assert.Equal(1.5 + 4 + 3, sum.Evaluate(new[] { 1.5, 4.0 }));
            Assert.Equal(new[] { 1.0, 1.0 }, sum.Gradient(new[] { 1.5, 4.0 }));

            Assert.Throws<Exception>(() => new FunctionSum(new System.Collections.Generic.List<DifferentiableFunction> { x, new VariableFunction(3, 0, X) }, X));
        }

        [Fact]
        public void LuSolverSolvesAPivotingSystem()
        {
            var a = new double[,] { { 0, 2, 1 }, { 1, -2, -3 }, { -1, 1, 2 } };
            var expected = new[] { 1.0, -2.0, 3.0 };
            var rhs = new double[3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    rhs[i] += a[i, j] * expected[j];

            var solution = new LuSolver(a).Solve(rhs);

            for (int i = 0; i < 3; i++) Assert.Equal(expected[i], solution[i], 10);
            Assert.Throws<Exception>(() => new LuSolver(new double[2, 3]));
        }
    }
}
