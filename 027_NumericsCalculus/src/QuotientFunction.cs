/*
 * Represents the quotient of a numerator f and a denominator g, as an expression tree and as
 * direct numeric value and gradient. The derivative uses the quotient rule (f'g - fg') / g². A
 * zero denominator produces infinity or NaN under IEEE double arithmetic; no exception is thrown.
 */
using System;
using System.Linq.Expressions;

namespace Numerics.Calculus
{
    public class QuotientFunction : DifferentiableFunction
    {
        #region Private members

        private readonly int _dimension;

        private readonly DifferentiableFunction _numerator;

        private readonly DifferentiableFunction _denominator;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of type QuotientFunction.
        /// </summary>
        /// <param name="numerator">Numerator function.</param>
        /// <param name="denominator">Denominator function.</param>
        public QuotientFunction(DifferentiableFunction numerator, DifferentiableFunction denominator, ParameterExpression parameter)
        {
            // Both operands are required and must have the same dimension, because their gradients
            // are subtracted element by element.
            if (numerator == null || denominator == null)
            {
                throw new Exception("The functions to be divided must not be null.");
            }

            if (numerator.Dimension != denominator.Dimension)
            {
                throw new Exception("The dimensions of the two function do not match.");
            }

            _dimension = numerator.Dimension;
            _numerator = numerator;
            _denominator = denominator;
        }

        #endregion

        #region Public interface: DifferentiableFunction members.

        /// <inheritdoc />
        public override int Dimension => _dimension;

        /// <inheritdoc />
        public override Expression BuildExpression()
        {
            Expression result = Expression.Divide(_numerator.BuildExpression(), _denominator.BuildExpression());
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

            var numeratorDerivative = _numerator.BuildDerivativeExpression(index);
            var denominatorDerivative = _denominator.BuildDerivativeExpression(index);
            // The same denominator node appears in both factors of g² and, where needed, in the
            // f'·g term.
            var denominator = _denominator.BuildExpression();

            var denominatorSquared = Expression.Multiply(denominator, denominator);

            // A null partial derivative means that operand does not vary with the variable, so its
            // term in the quotient rule drops out.
            if (numeratorDerivative != null)
            {
                if (denominatorDerivative != null)
                {
                    // Both vary: builds (f'·g - f·g') / g².
                    result = Expression.Divide(Expression.Subtract(Expression.Multiply(numeratorDerivative, denominator), Expression.Multiply(_numerator.BuildExpression(), denominatorDerivative)), denominatorSquared);
                }
                else
                {
                    // Only the numerator varies: builds f'·g / g². The tree keeps this form and
                    // does not simplify it to f'/g.
                    result = Expression.Divide(Expression.Multiply(numeratorDerivative, denominator), denominatorSquared);
                }

            }
            else
            {
                if (denominatorDerivative != null)
                {
                    // Only the denominator varies: builds -(f·g' / g²).
                    result = Expression.Negate(Expression.Divide(Expression.Multiply(_numerator.BuildExpression(), denominatorDerivative), denominatorSquared));
                }
                else
                {
                    // Neither operand varies, so the partial derivative is zero and is reported as
                    // null.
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
            var denominatorValue = _denominator.Evaluate(point);
            var numeratorValue = _numerator.Evaluate(point);

            return numeratorValue/denominatorValue;
        }

        /// <inheritdoc />
        protected override double[] ComputeGradient(double[] point)
        {
            // Computes ∇f·g, subtracts f·∇g, then scales by 1/g². For f = 6, g = 2, ∇f = [1] and
            // ∇g = [3], this gives (2 - 18) / 4 = [-4].
            var denominatorValue = _denominator.Evaluate(point);
            var gradient = _numerator.Gradient(point);

            VectorOps.ScaleInPlace(gradient, denominatorValue);

            var denominatorGradient = _denominator.Gradient(point);
            VectorOps.ScaleInPlace(denominatorGradient, _numerator.Evaluate(point));

            VectorOps.SubtractInPlace(gradient, denominatorGradient);

            // Scales last, so the division by g² happens once for the whole vector and not for
            // each term.
            VectorOps.ScaleInPlace(gradient, 1.0 / (denominatorValue * denominatorValue));

            return gradient;
        }

        #endregion
    }
}
