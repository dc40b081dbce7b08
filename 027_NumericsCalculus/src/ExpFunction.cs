/*
 * Represents e raised to an inner function g, built both as an expression tree and as direct
 * numeric value and gradient. The derivative follows the chain rule, e^g times the inner partial
 * derivative, and it shares the inner function's cached value and gradient.
 */
using System;
using System.Linq.Expressions;

namespace Numerics.Calculus
{
    public class ExpFunction : DifferentiableFunction
    {
        #region Private members

        private readonly int _dimension;

        private readonly DifferentiableFunction _inner;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of type ExpFunction.
        /// </summary>
        /// <param name="inner">Function to exponentiate</param>
        public ExpFunction(DifferentiableFunction inner, ParameterExpression parameter)
        {
            if (inner == null)
            {
                throw new Exception("The function to be exponentiated must not be null.");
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
            // Builds e^g as a Power node whose base is the constant Math.Exp(1.0).
            Expression result = Expression.Power(Expression.Constant(Math.Exp(1.0), typeof(double)), _inner.BuildExpression());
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
            // A null inner derivative means g does not depend on this variable, so the whole
            // derivative is treated as zero and also returned as null.
            if (innerDerivative == null)
            {
                return null;
            }

            // Chain rule: e^g times the partial derivative of g, reusing this function's own
            // expression for e^g.
            Expression result = Expression.Multiply(BuildExpression(), innerDerivative);
            while (result.CanReduce)
            {
                result = result.Reduce();
            }

            return result;
        }

        /// <inheritdoc />
        protected override double ComputeValue(double[] point)
        {
            return Math.Exp(_inner.Evaluate(point));
        }

        /// <inheritdoc />
        protected override double[] ComputeGradient(double[] point)
        {
            // Scaling in place is safe because Gradient hands back a copy; for g = 2x at x = 0.5
            // the inner gradient [2] times e^1 gives about [5.437].
            var gradient = _inner.Gradient(point);
            VectorOps.ScaleInPlace(gradient, Math.Exp(_inner.Evaluate(point)));
            
            return gradient;
        }

        #endregion
    }
}
