/*
 * Represents the square root of an inner function g, as an expression tree and as direct numeric
 * value and gradient. The derivative is g' / (2√g). At g = 0 the gradient becomes infinite, and
 * for negative g Math.Sqrt yields NaN.
 */
using System;
using System.Linq.Expressions;

namespace Numerics.Calculus
{
    public class SqrtFunction : DifferentiableFunction
    {
        #region Private members

        private readonly int _dimension;

        private readonly DifferentiableFunction _inner;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of type SqrtFunction.
        /// </summary>
        /// <param name="inner">Function from which to take the square root.</param>
        public SqrtFunction(DifferentiableFunction inner, ParameterExpression parameter)
        {
            if (inner == null)
            {
                throw new Exception("The function to take the square root from must not be null.");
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
            // Math.Sqrt has a single overload, so looking it up by name alone is unambiguous.
            Expression result = Expression.Call(typeof(Math).GetMethod("Sqrt"), _inner.BuildExpression());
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
            // A null inner derivative means g does not depend on this variable, so the derivative
            // of the square root is zero and is returned as null.
            if (innerDerivative == null)
            {
                return null;
            }

            // Builds (0.5 / √g) times g', reusing this function's own expression for √g.
            Expression result = Expression.Multiply(Expression.Divide(Expression.Constant(0.5), BuildExpression()), innerDerivative);
            while (result.CanReduce)
            {
                result = result.Reduce();
            }
            return result;
        }

        /// <inheritdoc />
        protected override double ComputeValue(double[] point)
        {
            return System.Math.Sqrt(_inner.Evaluate(point));
        }

        /// <inheritdoc />
        protected override double[] ComputeGradient(double[] point)
        {
            var gradient = _inner.Gradient(point);
            // For g = 9 with inner gradient [3], the factor 0.5 / 3 gives [0.5]. The gradient
            // comes back as a copy, so scaling it in place leaves the inner cache untouched.
            VectorOps.ScaleInPlace(gradient, 0.5 / System.Math.Sqrt(_inner.Evaluate(point)));

            return gradient;
        }

        #endregion
    }
}
