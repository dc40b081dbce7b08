using System;
using System.Linq.Expressions;

namespace Numerics.Calculus
{
    /// <summary>
    /// Provides parse tree generation for constant parameters.
    /// </summary>
    public class ConstantFunction : DifferentiableFunction
    {
        #region Private members

        private readonly int _dimension;

        private readonly double _constant;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of type ConstantFunction.
        /// </summary>
        /// <param name="dimension">Dimension of the function.</param>
        /// <param name="constant">Constant to be parsed.</param>
        /// <param name="parameter">Tool for free variables.</param>
        public ConstantFunction(int dimension, double constant, ParameterExpression parameter)
        {
            if (dimension > 0)
            {
                _dimension = dimension;
                _constant = constant;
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
            return Expression.Constant(_constant, typeof(double));
        }

        /// <inheritdoc />
        public override Expression BuildDerivativeExpression(int index)
        {
            // The derivative of a constant is zero, which this library represents as null.
            return null;
        }

        /// <inheritdoc />
        protected override double ComputeValue(double[] point)
        {
            return _constant;
        }

        /// <inheritdoc />
        protected override double[] ComputeGradient(double[] point)
        {
            // A new zero array of the function's dimension is returned each time.
            return new double[_dimension];
        }

        #endregion
    }
}
