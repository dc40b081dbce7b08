using System;
using System.Linq.Expressions;
using Numerics.Calculus;
using Optimizers;
using Xunit;

namespace Tests
{
    public class OptimizersTests
    {
        private static readonly ParameterExpression X = Expression.Parameter(typeof(double[]), "x");
        private const double A = 1.5, B = -0.5;

        // f(x, y) = (x - A)² + 4·(y - B)², built from 027's functions; its minimum is (A, B).
        private static DifferentiableFunction Bowl()
        {
            var dx = new FunctionDifference(new VariableFunction(2, 0, X), new ConstantFunction(2, A, X), X);
            var dy = new FunctionDifference(new VariableFunction(2, 1, X), new ConstantFunction(2, B, X), X);
            return new SumFunction(new ProductFunction(dx, dx, X), new ProductFunction(new ConstantFunction(2, 4, X), new ProductFunction(dy, dy, X), X), X);
        }

        private static StepOutcome Run(Optimizer optimizer)
        {
            optimizer.CurrentPoint = new[] { -2.0, 3.0 };
            var outcome = StepOutcome.Continue;
            for (int i = 0; i < 500 && outcome == StepOutcome.Continue; i++)
                outcome = optimizer.Step();
            return outcome;
        }

        public static TheoryData<string> Methods => new TheoryData<string> { "steepest", "brent", "fletcher", "polak", "bfgs", "bfgsBrent" };

        [Theory]
        [MemberData(nameof(Methods))]
        public void EachOptimizerFindsTheMinimum(string method)
        {
            var f = Bowl();
            Optimizer optimizer;
            switch (method)
            {
                // With the default smallest step of 1e-6 the search stalls before the gradient falls below 1e-6.
                case "steepest": optimizer = new SteepestDescentOptimizer(f) { SearchSettings = new LineSearchSettings { MinimumStep = 1e-10, MaximumStep = 1 } }; break;
                case "brent": optimizer = new ConjugateGradientOptimizer(f) { SearchPrecision = PrecisionLevel.Approximate }; break;
                case "fletcher": optimizer = new ConjugateGradientOptimizer(f) { UpdateFormula = ConjugateUpdateFormula.FletcherReeves }; break;
                case "polak": optimizer = new ConjugateGradientOptimizer(f); break;
                case "bfgs": optimizer = new BfgsOptimizer(f); break;
                default: optimizer = new BfgsOptimizer(f) { SearchAccuracy = AccuracyLevel.Approximate }; break;
            }

            Assert.Equal(StepOutcome.Converged, Run(optimizer));
            Assert.Equal(A, optimizer.CurrentPoint[0], 4);
            Assert.Equal(B, optimizer.CurrentPoint[1], 4);
            Assert.Equal(f.Evaluate(optimizer.CurrentPoint), optimizer.CurrentValue, 10);
            Assert.Equal("", optimizer.ErrorMessage);
        }

        [Fact]
        public void StepRefusesWithoutAValidStartAndReportsAStuckSearch()
        {
            var optimizer = new SteepestDescentOptimizer(Bowl());
            optimizer.CurrentPoint = new[] { 1.0, 2.0, 3.0 };
            Assert.Equal(StepOutcome.NotStarted, optimizer.Step());

            // The line search may take only one iteration, so it stops before reaching the minimum.
            optimizer.SearchSettings = new LineSearchSettings { MinimumStep = 1e-6, MaximumStep = 1, MaximumIterations = 1 };
            optimizer.CurrentPoint = new[] { -2.0, 3.0 };
            var outcome = StepOutcome.Continue;
            for (int i = 0; i < 50 && outcome == StepOutcome.Continue; i++)
                outcome = optimizer.Step();
            Assert.Equal(StepOutcome.Failed, outcome);
            Assert.Contains("maximum number of iterations", optimizer.ErrorMessage);
        }
    }
}
