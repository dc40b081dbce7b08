/*
 * Runs each optimizer iteration as a line search along a direction supplied by the derived class
 * and turns the result into a step outcome. ProceedOneStep copies the current point, value and
 * gradient into the LineSearch, asks for a direction, runs the search and copies the new state
 * back. A derived class may return a null direction, with converged set to report convergence or
 * without it to count as no improvement. No improvement is convergence if the gradient norm is
 * below gradientTolerance and failure otherwise; every other non-improving code fails with its
 * text in failureText.
 */
using Numerics.Calculus;
using BRASATRA.Numerics.Optimization;
namespace Optimizers
{
    /// Base class of the optimizers that move along a computed search direction by means of a line search.
    public abstract class LineSearchOptimizer : Optimizer
    {
        protected LineSearch lineSearch;
        /// <summary>
        /// Set by a derived ComputeSearchDirection together with a null direction; ProceedOneStep
        /// reports Converged and clears it.
        /// </summary>
        protected bool converged;
        protected abstract double[] ComputeSearchDirection();
        /// <summary>
        /// Threshold on the gradient norm used by IsGradientSmall; the derived classes' setters
        /// overwrite it.
        /// </summary>
        protected double gradientTolerance = 1e-06;
        public LineSearchOptimizer( IFunction function )
        : base( function )
        {
            // The LineSearch works on the same objective; the derived constructors choose its
            // method and initial step rule.
            lineSearch = new LineSearch( function );
        }
        public LineSearchSettings SearchSettings {
            set {
                lineSearch.Settings = value;
            }
        }
        protected override StepOutcome ProceedOneStep()
        {
            // Loaded on every step because the line search, not this class, moves the point.
            lineSearch.CurrentPoint = currentPoint;
            lineSearch.CurrentValue = currentValue;
            lineSearch.CurrentGradient = (double[])currentGradient.Clone();

            LineSearchReturnCodes result;
            double[] direction = ComputeSearchDirection();

            if( direction == null )
            {
                if( converged )
                {
                    converged = false;
                    return StepOutcome.Converged;
                }

                // A null direction without the converged flag, such as a rejected quasi-Newton
                // update, is handled like a stalled search, with the point unchanged.
                result = LineSearchReturnCodes.ObjectiveNotImproved;
            }
            else
            {
                lineSearch.SearchDirection = direction;
                result = lineSearch.Search();
                
                // Takes back the moved point, its value and a copy of its gradient.
                currentPoint = lineSearch.CurrentPoint;
                currentValue = lineSearch.CurrentValue;
                currentGradient = (double[])lineSearch.CurrentGradient.Clone();
            }

            switch( result )
            {
                case LineSearchReturnCodes.ObjectiveImproved :
                    return StepOutcome.Continue;

                case LineSearchReturnCodes.ObjectiveNotImproved :
                    // A stalled search counts as convergence if the gradient is already small.
                    if( IsGradientSmall() )
                    {
                        return StepOutcome.Converged;
                    }

                    failureText = "The optimization process got stuck at a point "
                            + "which does not seem to be a minimum. "
                            + "Either your objective function is not very "
                            + "well-behaved (e.g. it is not smooth), "
                            + "or the minimum line search step size has been "
                            + "chosen too large, or the gradient tolerance "
                            + "is too small, or the gradients computed by "
                            + "your objective function are wrong.";
                    return StepOutcome.Failed;

                case LineSearchReturnCodes.MaximumIterationsReached :
                    failureText = "The maximum number of iterations has been "
                            + "reached during line search.";
                    return StepOutcome.Failed;

                case LineSearchReturnCodes.InvalidMinimumBracket :
                    failureText = "The minimum bracket determined during the line "
                            + "search is invalid. This indicates a bug, "
                            + "probably in the line search object.";
                    return StepOutcome.Failed;

                case LineSearchReturnCodes.ObjectiveNotSet :
                    failureText = "The objective function in the line search "
                            + "object has not been set. This indicates a bug "
                            + "in the optimization engine.";
                    // Like the other line-search errors this is reported as Failed, so
                    // ErrorMessage returns the text above.
                    return StepOutcome.Failed;

                case LineSearchReturnCodes.SearchDirectionNotSet :
                    failureText = "The line search direction has not been set. "
                            + "This indicates a bug in the optimization "
                            + "engine.";
                    return StepOutcome.Failed;

                case LineSearchReturnCodes.StateNotSet :
                    failureText = "The initial state for line search has "
                            + "not been set. This indicates a bug "
                            + "in the optimization engine.";
                    return StepOutcome.Failed;

                default :
                    failureText = "LineSearchOptimizer.ProceedOneStep() does not "
                            + "account for all possible line search return "
                            + "codes. This is a bug. " + result.ToString()
                            + " has been returned by the line searcher.";
                    return StepOutcome.Failed;
            }
        }

        /// <summary>
        /// Restarts the line search so its next run picks its initial step afresh.
        /// </summary>
        protected override void Reset()
        {
            lineSearch.Restart();
        }
        private bool IsGradientSmall()
        {
            // An objective without gradients always counts as small, so for it a stalled search
            // ends as Converged.
            return !( objective is IDifferentiableFunction ) 
                   || VectorOps.Norm( currentGradient ) < gradientTolerance;
        }
    }
}
