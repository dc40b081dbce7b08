using Numerics.Calculus;
namespace Optimizers
{
    /// A steepest descent algorithm takes a step along the negative gradient in every iteration, in an attempt to descend the curvature. The step length is determined by a line search.
    /// Steepest descent algorithms generally suffer from "zigzagging" caused by iterative line search steps perpendicular to each other.
    public class SteepestDescentOptimizer : LineSearchOptimizer
    {
        public SteepestDescentOptimizer( IDifferentiableFunction function ) : base( function )
        {
            // FixedStep only brackets: it accepts the first improving point the doubling or
            // halving reaches, with no refinement.
            lineSearch.Method =
                SearchMethod.FixedStep;
        }
        /// <summary>
        /// Despite its name, this sets the gradient-norm tolerance used to accept a stalled search
        /// as convergence.
        /// </summary>
        public double Tolerance {
            set {
                gradientTolerance = value;
            }
        }
        protected override double[] ComputeSearchDirection()
        {
            //Note: In steepest descent, the search direction is the 
            //      negative gradient.
            return VectorOps.Scaled( currentGradient, -1 );
        }
    }
}
