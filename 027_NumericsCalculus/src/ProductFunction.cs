/*
 * Represents the product of two functions of equal dimension, as an expression tree and as direct
 * numeric value and gradient. The derivative applies the product rule f'g + fg', and a null
 * partial derivative stands for zero. Operand values come from the children's caches.
 */
using System;
using System.Linq.Expressions;

namespace Numerics.Calculus
{
    public class ProductFunction : DifferentiableFunction
    {
        #region Private members

        private readonly int _dimension;

        private readonly DifferentiableFunction _first;

        private readonly DifferentiableFunction _second;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of type ProductFunction.
        /// </summary>
        /// <param name="first">First function to be multiplied to the second one.</param>
        /// <param name="second">Second function.</param>
        /// <param name="parameter">Free variable tool.</param>
        public ProductFunction(DifferentiableFunction first, DifferentiableFunction second, ParameterExpression parameter)
        {
            // Both operands are required, and their dimensions must agree, because gradients are
            // added element by element.
            if (first == null || second == null)
            {
                throw new Exception("The functions to be multiplied must not be null.");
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
            Expression result = Expression.Multiply(_first.BuildExpression(), _second.BuildExpression());
            while (result.CanReduce)
            {
                result = result.Reduce();
            }
            return result;

        }

        /// <inheritdoc />
        public override Expression BuildDerivativeExpression(int index)
        {
            Expression result;

            // A null from a child means that factor does not depend on the variable at this index,
            // so the matching product-rule term is left out.
            var firstDerivative = _first.BuildDerivativeExpression(index);
            var secondDerivative = _second.BuildDerivativeExpression(index);

            if (firstDerivative != null)
            {
                if (secondDerivative != null)
                {
                    // Both factors vary: the tree is f'·g + f·g'.
                    result = Expression.Add(Expression.Multiply(firstDerivative, _second.BuildExpression()),
                        Expression.Multiply(_first.BuildExpression(), secondDerivative));
                }
                else
                {
                    // Only the first factor varies, so only f'·g is left.
                    result = Expression.Multiply(firstDerivative, _second.BuildExpression());
                }
            }
            else
            {
                if (secondDerivative != null)
                {
                    // Only the second factor varies, so only f·g' is left.
                    result = Expression.Multiply(_first.BuildExpression(), secondDerivative);
                }
                else
                {
                    // Neither factor varies, so the product's partial derivative is zero and is
                    // reported as null.
                    return null;
                }
            }

            while (result.CanReduce)
            {
                result = result.Reduce();
            }

            return result;
        }

        /// <inheritdoc />
        protected override double ComputeValue(double[] point)
        {
            return _first.Evaluate(point) * _second.Evaluate(point);
        }

        /// <inheritdoc />
        protected override double[] ComputeGradient(double[] point)
        {
            // Starts from a copy of g's gradient scaled by f, then adds f's gradient scaled by g.
            // For f = 2, g = 3, ∇f = [1, 0] and ∇g = [0, 4], the two scaled gradients [0, 8] and
            // [3, 0] sum to [3, 8].
            var gradient = _second.Gradient(point);
            VectorOps.ScaleInPlace(gradient, _first.Evaluate(point));

            var firstGradient = _first.Gradient(point);
            VectorOps.ScaleInPlace(firstGradient, _second.Evaluate(point));

            // The dimensions were checked as equal in the constructor, so the lengths match here.
            VectorOps.AddInPlace(gradient, firstGradient);
            return gradient;
        }

        #endregion
    }
}
