/*
 * Represents the difference of two functions of equal dimension. The constructor checks and stores
 * both operands. Each later call asks the first and then the second operand for the matching
 * value, gradient or expression and subtracts the results. Derivative expressions use null for a
 * partial derivative that is zero, so no subtraction node is built for a missing term.
 */
using System;
using System.Linq.Expressions;

namespace Numerics.Calculus
{
    /// <summary>
    /// A function representing the difference of two other functions.
    /// </summary>
    public class FunctionDifference : DifferentiableFunction
    {
        private readonly int functionDimension;
        private readonly DifferentiableFunction firstFunction;
        private readonly DifferentiableFunction secondFunction;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="first">First Function.</param>
        /// <param name="second">Second Function.</param>
        /// <param name="variable">The variable that represents this function in the expression trees.</param>
        public FunctionDifference(DifferentiableFunction first, DifferentiableFunction second, ParameterExpression variable)
        {
            // Both operands are checked before Dimension is read on them, so a null argument gives
            // this message rather than a null dereference on the next line.
            if (first == null || second == null) { throw new Exception("The functions to be substracted must not be null."); }
            // A 2-variable function minus a 3-variable function is rejected here, because every
            // point passed later must fit both operands.
            if (first.Dimension != second.Dimension) { throw new Exception("The dimensions of the two function do not match."); }

            functionDimension = first.Dimension;
            firstFunction = first;
            secondFunction = second;
        }

        public override int Dimension
        {
            get
            {
                return functionDimension;
            }
        }

        /// <summary>
        /// Generates an expression tree for the function.
        /// </summary>
        public override Expression BuildExpression()
        {
            Expression tmpExp = Expression.Subtract(firstFunction.BuildExpression(), secondFunction.BuildExpression());

            while (tmpExp.CanReduce)
            {
                tmpExp.Reduce();
            }

            return tmpExp;
        }

        /// <summary>
        /// Generates the partial derivative expression tree in the specified dimension.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        public override Expression BuildDerivativeExpression(int dimension)
        {
            Expression firstDerivative = firstFunction.BuildDerivativeExpression(dimension);
            Expression secondDerivative = secondFunction.BuildDerivativeExpression(dimension);

            // A null derivative means that operand is zero in this variable. With first = x and
            // second = y, the derivative in y reaches this branch and returns -(1). When both
            // derivatives are null, the difference is null as well.
            if (firstDerivative == null)
            {
                if (secondDerivative == null)
                {
                    return null;
                }
                else
                {
                    return Expression.Negate(secondDerivative);
                }
            }

            // Only the first operand depends on this variable, so its derivative is returned
            // unchanged.
            if (secondDerivative == null) { return firstDerivative; }

            Expression tmpExp = Expression.Subtract(firstDerivative, secondDerivative);

            while (tmpExp.CanReduce)
            {
                tmpExp.Reduce();
            }

            return tmpExp;
        }

        protected override double ComputeValue(double[] point)
        {
            return firstFunction.Evaluate(point) - secondFunction.Evaluate(point);
        }

        protected override double[] ComputeGradient(double[] point)
        {
            double[] gradient = firstFunction.Gradient(point);
            // The second gradient is subtracted element by element into the array returned for the
            // first function, and that array is the result.
            VectorOps.SubtractInPlace(gradient, secondFunction.Gradient(point));

            return gradient;
        }
    }
}
