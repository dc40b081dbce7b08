/*
 * Represents the natural logarithm of an inner function g, as an expression tree and as direct
 * numeric value and gradient. The derivative is g' divided by g. Where g is zero or negative,
 * Math.Log yields negative infinity or NaN, and these results carry on into the gradient.
 */
using System;
using System.Linq.Expressions;

namespace Numerics.Calculus
{
    public class LogFunction : DifferentiableFunction
    {
        #region Private members

        private readonly int _dimension;

        private readonly DifferentiableFunction _inner;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of type LogFunction.
        /// </summary>
        /// <param name="inner">The function from which to take the logarithm.</param>
        public LogFunction(DifferentiableFunction inner, ParameterExpression parameter)
        {
            if (inner == null)
            {
                throw new Exception("The function to take the logarithm from must not be null.");
            }

            _dimension = inner.Dimension;
            _inner = inner;
        }

        #endregion

        #region Public interface: DifferentiableFunction members.

        /// <inheritdoc />
        public override int Dimension => _dimension;

        /// <inheritdoc />
        public override Expression BuildExpression()
        {
            // The parameter type array picks the one-argument Math.Log overload; the name alone
            // matches more than one overload.
            Expression result = Expression.Call(typeof(Math).GetMethod("Log", new[] { typeof(double) }),
                _inner.BuildExpression());
            while (result.CanReduce)
            {
                result = result.Reduce();
            }

            return result;
        }

        /// <inheritdoc />
        public override Expression BuildDerivativeExpression(int index)
        {
            var innerDerivative = _inner.BuildDerivativeExpression(index);
            // A null inner derivative means g does not vary with this variable, so the logarithm's
            // derivative is zero and is returned as null.
            if (innerDerivative == null)
            {
                return null;
            }

            // Builds (1 / g) times g', rebuilding g's expression for the divisor.
            Expression result = Expression.Multiply(Expression.Divide(Expression.Constant(1.0), _inner.BuildExpression()), innerDerivative);
            while (result.CanReduce)
            {
                result = result.Reduce();
            }
            return result;
        }

        /// <inheritdoc />
        protected override double ComputeValue(double[] point)
        {
            return System.Math.Log(_inner.Evaluate(point));
        }

        /// <inheritdoc />
        protected override double[] ComputeGradient(double[] point)
        {
            var gradient = _inner.Gradient(point);
            // For g = 4 with inner gradient [2, 6], scaling by 1/4 gives [0.5, 1.5]; the inner
            // Evaluate is usually a cache hit for the same point array.
            VectorOps.ScaleInPlace(gradient,  1.0 / _inner.Evaluate(point));
            return gradient;
        }

        #endregion
    }
}
