/*
 * Represents the sum of one or more functions that share a dimension. The constructor validates
 * the list and keeps it as the sequence of terms. Every other member starts from the first term
 * and adds each later term in turn, from left to right.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Numerics.Calculus
{
    /// <summary>
    /// A function representing the sum of several functions.
    /// </summary>
    public class FunctionSum : DifferentiableFunction
    {
        private readonly int functionDimension;
        private readonly List<DifferentiableFunction> terms;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="functions">The function list.</param>
        /// <param name="variable">The variable that represents this function in the expression trees.</param>
        public FunctionSum(List<DifferentiableFunction> functions, ParameterExpression variable)
        {
            // Null and empty lists are rejected first, because the dimension is read from element
            // 0.
            if (functions == null) { throw new Exception("The function list must not be null."); }
            if (functions.Count < 1) { throw new Exception("The function list must contain at least one element."); }

            // Every element is checked for null before any Dimension is read, so the dimension
            // loop below never dereferences a null term.
            foreach (DifferentiableFunction function in functions)
            {
                if (function == null) { throw new Exception("The functions to be added must not be null."); }
            }

            functionDimension = functions[0].Dimension;

            foreach (DifferentiableFunction function in functions)
            {
                if (function.Dimension != functionDimension) { throw new Exception("The function dimensions must match."); }
            }

            // The caller's list object is kept rather than copied, so changes made to it
            // afterwards also change the terms of this sum.
            terms = functions;
        }

        public override int Dimension
        {
            get
            {
                return functionDimension;
            }
        }

        public override Expression BuildExpression()
        {
            Expression result = terms[0].BuildExpression();

            // Terms nest to the left: for three terms the tree is (t0 + t1) + t2.
            for (int i = 1; i < terms.Count; i++)
            {
                result = Expression.Add(result, terms[i].BuildExpression());
            }

            return result;
        }

        public override Expression BuildDerivativeExpression(int index)
        {
            // A null derivative means the term is zero in that variable and is left out of the sum.
            Expression result = null;

            foreach (DifferentiableFunction term in terms)
            {
                Expression derivative = term.BuildDerivativeExpression(index);
                if (derivative != null)
                {
                    // The first non-null derivative starts the sum. If the derivatives are a, null
                    // and c, the result is a + c. If all of them are null, the method returns
                    // null.
                    result = result == null ? derivative : Expression.Add(result, derivative);
                }
            }

            return result;
        }

        protected override double ComputeValue(double[] point)
        {
            double value = terms[0].Evaluate(point);

            for (int i = 1; i < terms.Count; i++)
            {
                value += terms[i].Evaluate(point);
            }

            return value;
        }

        protected override double[] ComputeGradient(double[] point)
        {
            double[] value = terms[0].Gradient(point);

            for (int i = 1; i < terms.Count; i++)
            {
                // Each further gradient is added element by element into the first term's gradient
                // array, which is then returned.
                VectorOps.AddInPlace(value, terms[i].Gradient(point));
            }

            return value;
        }
    }
}
