/*
 * Represents the sum of two functions of equal dimension, as an expression tree and as direct
 * numeric value and gradient. The derivative is the sum of the operands' derivatives, where a null
 * partial derivative stands for zero. It adds the children's cached values and gradients.
 */
using System;
using System.Linq.Expressions;

namespace Numerics.Calculus
{
    public class SumFunction : DifferentiableFunction
    {
        #region Private members

        private readonly int _dimension;

        private readonly DifferentiableFunction _first;

        private readonly DifferentiableFunction _second;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of type SumFunction.
        /// </summary>
        /// <param name="first">First function to be added to the second one.</param>
        /// <param name="second">Second function.</param>
        /// <param name="parameter">Tool for free variable.</param>
        public SumFunction(DifferentiableFunction first, DifferentiableFunction second, ParameterExpression parameter)
        {
            // Both operands are required and must share a dimension, because their gradients are
            // added element by element.
            if (first == null || second == null)
            {
                throw new Exception("The functions to be added must not be null.");
            }

            if (first.Dimension != second.Dimension)
            {
                throw new Exception("The dimensions of the two function do not match.");
            }

            _dimension = first.Dimension;
            _first = first;
            _second = second;
        }

        #endregion

        #region Public interface: DifferentiableFunction members.

        /// <inheritdoc />
        public override int Dimension => _dimension;

        /// <inheritdoc />
        public override Expression BuildExpression()
        {
            Expression result = Expression.Add(_first.BuildExpression(), _second.BuildExpression());
            while (result.CanReduce)
            {
                result = result.Reduce();
            }
            return result;
        }

        /// <inheritdoc />
        public override Expression BuildDerivativeExpression(int index)
        {
            var firstDerivative = _first.BuildDerivativeExpression(index);
            var secondDerivative = _second.BuildDerivativeExpression(index);

            // Combines the children's partial derivatives: both present gives their sum, one
            // present is passed through unchanged, and none gives null, meaning zero.
            if (firstDerivative != null)
            {
                if (secondDerivative != null)
                {
                    // Only this case needs a new node; when just one operand varies, the other
                    // contributes zero.
                    Expression sum = Expression.Add(firstDerivative, secondDerivative);
                    while (sum.CanReduce)
                    {
                        sum = sum.Reduce();
                    }

                    return sum;
                }

                // The second operand does not vary with this variable, so the first operand's
                // derivative is the whole result.
                return firstDerivative;
            }

            if (secondDerivative != null)
            {
                return secondDerivative;
            }

            // Neither operand depends on the variable at this index.
            return null;
        }

        /// <inheritdoc />
        protected override double ComputeValue(double[] point)
        {
            return _first.Evaluate(point) + _second.Evaluate(point);
        }

        /// <inheritdoc />
        protected override double[] ComputeGradient(double[] point)
        {
            // Adds into the first operand's gradient, which is a copy, so its cache is unaffected.
            // For ∇f = [1, 2] and ∇g = [3, 4] the result is [4, 6].
            var gradient = _first.Gradient(point);
            VectorOps.AddInPlace(gradient, _second.Gradient(point));
            return gradient;
        }

        #endregion
    }
}
