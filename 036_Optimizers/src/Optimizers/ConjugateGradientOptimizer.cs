using Numerics.Calculus;
using System;
namespace Optimizers
{
    /// The conjugate gradient method is an iterative optimization algorithm that differs from the steepest descent algorithm by its use of more sophisticated search directions that are well-tuned to the local topology of the objective function. This is achieved by keeping a slight memory of previous gradients.
    public class ConjugateGradientOptimizer : LineSearchOptimizer
    {
        private double[] previousSteepestDirection;
        private double[] previousSearchDirection;
        private ConjugateUpdateFormula updateFormula;
        /// In the very first iteration, the search direction is simply the negative gradient.
        private bool isFirstIteration;
        public ConjugateGradientOptimizer( IDifferentiableFunction function )
        : base( function )
        {
            // Polak-Ribiere is the default formula. The Strong Wolfe search with a unit first step
            // is the default line search.
            updateFormula = ConjugateUpdateFormula.PolakRibiere;
            isFirstIteration = true;
            lineSearch.Method =
                SearchMethod.StrongWolfe;
            lineSearch.InitialStep =
                InitialStepRule.UnitStep;
        }
        /// <dl>
        /// <dt><em>Set:</em></dt>
        /// <dd>Sets the formula used to combine the new gradient with the previous search direction.</dd>
        /// </dl>
        public ConjugateUpdateFormula UpdateFormula
        {
            set
            {
                updateFormula = value;
            }
        }
        /// <summary>
        /// Only the Approximate and Precise values change anything. Any other value leaves the
        /// current method in place.
        /// </summary>
        public PrecisionLevel SearchPrecision
        {
            /// <dl>
            /// <dt><em>Set:</em></dt>
            /// <dd>Sets the line search method employed.</dd>
            /// </dl>
            set
            {
                if( value == PrecisionLevel.Approximate )
                {
                    lineSearch.Method =
                        SearchMethod.BrentSearch;
                }
                if( value == PrecisionLevel.Precise )
                {
                    lineSearch.Method =
                        SearchMethod.StrongWolfe;
                }
            }
        }
        /// <dl>
        /// <dt><em>Set:</em></dt>
        /// <dd>Sets the gradient tolerance. If the gradient at a point where the line search makes no progress falls below this tolerance, it is assumed that a minimum has been found.</dd>
        /// </dl>
        public double GradientTolerance
        {
            set
            {
                gradientTolerance = value;
            }
        }
        protected override double[] ComputeSearchDirection()
        {
            // The previous steepest direction and the previous search direction are stored,
            // because both formulas below need them.
            double[] steepestDirection = VectorOps.Scaled( currentGradient, -1 );

            if( isFirstIteration )
            {
                previousSteepestDirection = (double[])steepestDirection.Clone();
                previousSearchDirection = (double[])steepestDirection.Clone();

                isFirstIteration = false;

                return steepestDirection;
            }

            double beta;
            double[] direction;

            switch( updateFormula )
            {
            case ConjugateUpdateFormula.FletcherReeves : //Fletcher-Reeves
                // Fletcher-Reeves: beta = |g_new|² / |g_old|². It is zero only when the new
                // gradient is zero.
                beta = VectorOps.DotProduct( steepestDirection, steepestDirection ) / VectorOps.DotProduct( previousSteepestDirection, previousSteepestDirection );

                // A beta of zero means the gradient has vanished. The optimizer then reports
                // convergence through the converged flag and a null direction.
                if( Math.Abs( beta ) < Double.Epsilon )
                {
                    converged = true;
                    return null;
                }

                direction = VectorOps.Add( steepestDirection, VectorOps.Scaled( previousSearchDirection, beta ) );
                break;

            case ConjugateUpdateFormula.PolakRibiere : //Polak-Ribiere
            default :
                // Polak-Ribiere: beta = (d_new - d_old)·d_new / |d_old|², where d is the negative
                // gradient. Beta can be negative, or zero even when the gradient is not zero.
                beta = VectorOps.DotProduct( VectorOps.Subtract( steepestDirection, previousSteepestDirection ), steepestDirection ) / VectorOps.DotProduct( previousSteepestDirection, previousSteepestDirection );

                // Convergence is reported only when the gradient itself has vanished; a zero beta
                // alone just gives the plain negative gradient as the direction.
                if( VectorOps.DotProduct( steepestDirection, steepestDirection ) < Double.Epsilon )
                {
                    converged = true;
                    return null;
                }

                direction = VectorOps.Add( steepestDirection, VectorOps.Scaled( previousSearchDirection, beta ) );
                break;
            }

            // If the combined direction is not a descent direction, the search restarts from the
            // plain negative gradient so that the line search can make progress.
            if( VectorOps.DotProduct( direction, steepestDirection ) <= 0 )
            {
                direction = (double[])steepestDirection.Clone();
            }

            previousSteepestDirection = (double[])steepestDirection.Clone();
            previousSearchDirection = (double[])direction.Clone();

            return direction;
        }
        protected override void Reset()
        {
            // Restarting makes the next direction the plain negative gradient and resets the line
            // search's first-step state.
            lineSearch.Restart();
            isFirstIteration = true;
        }
    }
}
