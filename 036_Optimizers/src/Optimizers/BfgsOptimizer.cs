using Numerics.Calculus;
using System;
namespace Optimizers
{
    /// Quasi-Newton optimizer that keeps an approximation of the inverse Hessian matrix and updates it with the Broyden-Fletcher-Goldfarb-Shanno formula after each step.
    public class BfgsOptimizer : QuasiNewtonOptimizer
    {
        public BfgsOptimizer( IDifferentiableFunction function )
        : base( function ) { }
        protected override bool UpdateQuasiHessianInverse()
        {
            // On the first call there is no previous point, so the inverse Hessian starts as a
            // scaled identity instead of being updated.
            if( isFirstIteration )
            {
                inverseHessian = new double[ Dimension, Dimension ];

                double largestPartial = 0;

                for( int index = 0; index < Dimension; index++ )
                {
                    double partial = Math.Abs( currentGradient[ index ] );

                    if( partial > largestPartial )
                    {
                        largestPartial = partial;
                    }
                }

                for( int index = 0; index < Dimension; index++ )
                {
                    // The diagonal is one over the largest absolute partial derivative, so the
                    // first direction has no component larger than one. A gradient of (2, -5)
                    // gives 0.2 on the diagonal and a first direction of (-0.4, 1). An all-zero
                    // gradient divides by zero here.
                    inverseHessian[ index, index ] = 1 / largestPartial;
                }

                isFirstIteration = false;

                return true;
            }

            double[] pointChange = VectorOps.Subtract( currentPoint, previousPoint );
            double[] gradientChange = VectorOps.Subtract( currentGradient, previousGradient );


            // This is the curvature product s·y of the step s and the gradient change y. The
            // update below divides by it.
            double curvature = VectorOps.DotProduct( pointChange, gradientChange );

            // A negative or zero curvature product means the update could not keep the matrix positive
            // definite. Returning false makes the step report no improvement instead of using a
            // bad matrix.
            if( curvature <= 0 )
            {
                return false;
            }


            // correction = (s - H y) / (s·y). It is the vector that pairs with s in the symmetric
            // rank-two term.
            double[] correction = MatrixVectorOps.MatrixVectorProduct( inverseHessian, gradientChange );
            correction = VectorOps.Subtract( pointChange, correction );
            correction = VectorOps.Scaled( correction, 1 / curvature );


            inverseHessian = MatrixOps.SymmetricRankUpdate( inverseHessian, pointChange, correction, false );

            double projection = VectorOps.DotProduct( correction, gradientChange );

            // The rank-one term uses s scaled by sqrt(|c·y / s·y|). Because a rank-one update can
            // only add or subtract a square, the sign of c·y is passed on separately below.
            correction = VectorOps.Scaled( pointChange, Math.Sqrt( Math.Abs( projection / curvature ) ) );

            // The update adds when the projection is positive and subtracts otherwise. Together
            // with the rank-two step this gives the BFGS inverse-Hessian update.
            inverseHessian = MatrixOps.RankOneUpdate( inverseHessian, correction, Math.Sign( projection ) == +1 );


            return true;
        }
    }
}
