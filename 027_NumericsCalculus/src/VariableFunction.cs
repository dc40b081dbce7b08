/*
 * Represents a single coordinate x_i of an n-dimensional point, the leaf from which composite
 * functions are built. Its value is that coordinate, its gradient is the unit vector for it, and
 * its partial derivative is the constant 1 for its own index.
 */
using System;
using System.Linq.Expressions;

namespace Numerics.Calculus
{
    /// <summary>
    /// Provides parse tree generation for terminal parameters.
    /// </summary>
    public class VariableFunction : DifferentiableFunction
    {
        #region Private members

        private readonly int _dimension;

        private readonly int _variableIndex;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of type VariableFunction.
        /// </summary>
        /// <param name="dimension">Dimension of the function.</param>
        /// <param name="variableIndex">Number of the free variable.</param>
        /// <param name="parameter">Tool for free variable.</param>
        public VariableFunction(int dimension, int variableIndex, ParameterExpression parameter)
        {
            // The dimension must be at least 1 and the variable index must fall in the range 0 to
            // dimension - 1; anything else throws.
            if (dimension > 0)
            {
                _dimension = dimension;

                if (variableIndex >= 0 && variableIndex < dimension)
                {
                    _variableIndex = variableIndex;
                }
                else
                {
                    throw new Exception("The parameter number must be between 0 and dimension - 1.");
                }
            }
            else
            {
                throw new Exception("The dimension must be greater than 0.");
            }
        }

        #endregion

        #region Public interface: DifferentiableFunction members.

        /// <inheritdoc />
        public override int Dimension => _dimension;

        /// <inheritdoc />
        public override Expression BuildExpression()
        {
            return null;
        }

        /// <inheritdoc />
        public override Expression BuildDerivativeExpression(int index)
        {
            // The derivative is 1 with respect to its own coordinate. Any other index gives null,
            // which composite functions read as zero and which lets them leave out whole terms.
            return index == _variableIndex ? Expression.Constant(1.0) : null;
        }

        /// <inheritdoc />
        protected override double ComputeValue(double[] point)
        {
            // Reads the coordinate directly. For index 1 and point [4, 5, 6] the value is 5. A
            // point shorter than the index throws an index error.
            return point[_variableIndex];
        }

        /// <inheritdoc />
        protected override double[] ComputeGradient(double[] point)
        {
            // Builds the unit vector: for dimension 3 and index 1 the gradient is [0, 1, 0].
            var gradient = new double[_dimension];
            gradient[_variableIndex] = 1.0;

            return gradient;
        }

        #endregion
    }
}
