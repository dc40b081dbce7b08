/*
 * Caches the last value and gradient per instance, so a subtree shared inside a composed function
 * is not recomputed for the same point. The value cache is keyed on the argument array reference
 * plus a static version counter shared by all instances. Subclasses supply the dimension, the
 * expression trees and the raw ComputeValue and ComputeGradient.
 */
using System.Linq.Expressions;

namespace Numerics.Calculus
{
    public abstract class DifferentiableFunction : IDifferentiableFunction, IFunction
    {
        /// <summary>
        /// Shared by every instance: when Evaluate2 increments it, every other instance's cached
        /// value becomes stale, so nested children recompute too.
        /// </summary>
        private static long _evaluationVersion;
        private long _lastValueVersion;
        private double[] _lastValueArgument;
        private double[] _lastGradientArgument;
        private double _lastValue;

        private double[] _lastGradient;

        public abstract int Dimension { get; }
        public abstract Expression BuildExpression();
        public abstract Expression BuildDerivativeExpression(int index);

        public double Evaluate(double[] point)
        {
            // Recomputes only for a different array object or a changed global version; writing
            // new contents into the same array does not by itself force a recompute.
            if (point != _lastValueArgument || _lastValueVersion != _evaluationVersion)
            {
                _lastValueArgument = point;
                _lastValueVersion = _evaluationVersion;
                _lastValue = ComputeValue(point);
            }
            return _lastValue;
        }

        protected abstract double ComputeValue(double[] point);

        protected abstract double[] ComputeGradient(double[] point);

        public double Evaluate2(double[] point)
        {
            _evaluationVersion++;
            _lastValueVersion = _evaluationVersion;
            _lastValueArgument = point;
            _lastValue = ComputeValue(point);
            return _lastValue;
        }

        public double[] Gradient(double[] point)
        {
            // The gradient cache compares only the array reference and ignores the version
            // counter.
            if (point != _lastGradientArgument)
            {
                _lastGradientArgument = point;
                _lastGradient = ComputeGradient(point);
            }

            // Returns a copy so callers, such as composites that scale the result in place, cannot
            // alter the cached gradient.
            return (double[])_lastGradient.Clone();
        }

        public void Reset()
        {
        }
    }
}
