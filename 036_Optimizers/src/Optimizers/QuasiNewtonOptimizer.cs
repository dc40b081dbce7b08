using Numerics.Calculus;
namespace Optimizers
{
    /// Quasi-Newton algorithms define a family of optimization methods that use gradients and an estimate of the inverse Hessian to determine the search directions. The estimate is updated in each iteration by the derived class.
    public abstract class QuasiNewtonOptimizer : LineSearchOptimizer
    {
        protected bool isFirstIteration;
        protected double[,] inverseHessian;
        protected double[] previousPoint;
        protected double[] previousGradient;
        /// <summary>
        /// This returns false when the estimate cannot be updated. The step then produces no
        /// direction and is reported as a search without improvement.
        /// </summary>
        protected abstract bool UpdateQuasiHessianInverse();
        public QuasiNewtonOptimizer( IDifferentiableFunction function )
        : base( function )
        {
            isFirstIteration = true;
            lineSearch.Method =
                SearchMethod.StrongWolfe;
            // PreviousStep lets the line search try the full quasi-Newton step length first.
            lineSearch.InitialStep =
                InitialStepRule.PreviousStep;
            // The matrix is built again on the first update anyway, where it is set to a scaled
            // identity.
            inverseHessian = new double[ Dimension, Dimension ];
        }
        public AccuracyLevel SearchAccuracy {
            set {
                if( value == AccuracyLevel.Approximate )
                {
                    lineSearch.Method =
                        SearchMethod.BrentSearch;
                }
                if( value == AccuracyLevel.Precise )
                {
                    lineSearch.Method =
                        SearchMethod.StrongWolfe;
                }
            }
        }
        /// The algorithm will terminate if the gradient vector falls below this tolerance level.
        public double GradientTolerance {
            set {
                gradientTolerance = value;
            }
        }
        protected override double[] ComputeSearchDirection()
        {
            if( !UpdateQuasiHessianInverse() )
            {
                return null;
            }

            // The point and gradient are saved after the update, so the next update can form the
            // step and gradient differences against them.
            previousPoint = (double[])currentPoint.Clone();
            previousGradient = (double[])currentGradient.Clone();

            // The direction is -H·g. The line search uses its length as the first step.
            return VectorOps.Scaled( MatrixVectorOps.MatrixVectorProduct( inverseHessian, currentGradient ), -1 );
        }
        protected override void Reset()
        {
            lineSearch.Restart();
            isFirstIteration = true;
        }
    }
}
