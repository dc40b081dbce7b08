/*
 * Wraps any IFunction and estimates its gradient by central differences with a configurable step,
 * while passing value evaluation straight through. Each coordinate is nudged by half a step up and
 * down while the others stay at the original point.
 */
using System.Linq.Expressions;

namespace Numerics.Calculus
{
    public class NumericalGradient : IDifferentiableFunction, IFunction
    {
        private readonly IFunction _function;
        private double _stepSize = 0.0001;

        public NumericalGradient(IFunction function)
        {
            _function = function;
        }

        public double StepSize
        {
            set
            {
                // Zero or negative step sizes are silently ignored, and the previous step is kept.
                if (value > 0)
                    _stepSize = value;
            }
        }

        public int Dimension => _function?.Dimension ?? 0;

        public double Evaluate(double[] point)
        {
            return _function.Evaluate(point);
        }

        public double[] Gradient(double[] point)
        {
            var gradient = new double[Dimension];

            var lower = (double[])point.Clone();
            var upper = (double[])point.Clone();

            for (var i = 0; i < Dimension; i++)
            {
                // Restores the coordinate perturbed in the previous pass, so each evaluation
                // differs from the point in coordinate i only.
                if (i > 0)
                {
                    lower[i - 1] = point[i - 1];
                    upper[i - 1] = point[i - 1];
                }

                lower[i] = point[i] - 0.5 * _stepSize;
                upper[i] = point[i] + 0.5 * _stepSize;

                // Evaluate2 is used because lower and upper are the same array objects on every
                // pass; Evaluate's reference-based cache would return a stale value for them. It
                // also bumps the global version, so nested children recompute.
                if (_function is DifferentiableFunction)
                {
                    gradient[i] = ((_function as DifferentiableFunction).Evaluate2(upper) - (_function as DifferentiableFunction).Evaluate2(lower)) / _stepSize;
                }
                else
                {
                    // For f(x) = x² at x = 3 with step 1e-4: (9.0003 - 8.9997) / 1e-4 = 6.
                    gradient[i] = (_function.Evaluate(upper) - _function.Evaluate(lower))/_stepSize;

                }
            }

            return gradient;
        }
    }
}
