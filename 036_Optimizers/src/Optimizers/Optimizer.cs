using Numerics.Calculus;
namespace Optimizers
{
    /// Base class of the iterative optimizers. Each call of Step performs one iteration, starting from the point set through CurrentPoint.
    public abstract class Optimizer {
        protected IFunction objective;
        protected double[] currentPoint;
        protected double currentValue;
        protected double[] currentGradient;
        protected abstract StepOutcome ProceedOneStep();
        protected abstract void Reset();
        /// <summary>
        /// The state is kept so that ErrorMessage can return the failure text only when the last
        /// step failed.
        /// </summary>
        protected StepOutcome state = StepOutcome.NotStarted;
        protected string failureText = "";
        public Optimizer( IFunction function )
        {
            objective = function;
        }
        /// Performs one iteration of the optimization and returns its outcome.
        public StepOutcome Step() {
            bool notReady = false;

            if( objective == null )
            {
                state = StepOutcome.NotConfigured;
                notReady = true;
            }

            // When both checks fail, NotStarted is reported, because the point check comes second
            // and overwrites NotConfigured.
            if( currentPoint == null )
            {
                state = StepOutcome.NotStarted;
                notReady = true;
            }

            if( !notReady )
            {
                state = ProceedOneStep();
            }

            return state;
        }
        /// <dl><dt><em>Get:</em></dt><dd>Returns the current point of the optimization process.</dd></dl>
        /// <dl><dt><em>Set:</em></dt><dd>Sets the starting values for each input variable to be optimized and restarts the optimizer.</dd></dl>
        public double[] CurrentPoint {
            get {
                return (double[])currentPoint.Clone();
            }
            // A point of the wrong length is ignored, and the optimizer is neither changed nor
            // restarted. A valid point resets the method's history before the value and gradient
            // are evaluated again.
            set {
                if( value.Length == Dimension )
                {
                    currentPoint = (double[])value.Clone();
                    // Reset runs before evaluation, so the method's history never mixes with a new
                    // starting point.
                    Reset();

                    if( objective != null )
                    {
                        currentValue = objective.Evaluate( currentPoint );
                        
                        if( objective is IDifferentiableFunction )
                        {
                            currentGradient = ( objective as IDifferentiableFunction ).Gradient( currentPoint );
                        }
                    }
                }
            }
        }
        /// <dl><dt><em>Get:</em></dt><dd>Returns the objective value at the current point of the optimization process.</dd></dl>
        public double CurrentValue {
            get {
                return currentValue;
            }
        }
        /// <dl><dt><em>Get:</em></dt><dd>Returns the gradient of the objective function at the current point.</dd></dl>
        public double[] CurrentGradient {
            get {
                return (double[])currentGradient.Clone();
            }
        }
        /// <dl><dt><em>Get:</em></dt><dd>Returns the error message of the last step if it failed, otherwise an empty string.</dd></dl>
        public string ErrorMessage {
            get {
                if( state == StepOutcome.Failed )
                {
                    return failureText;
                }

                return "";
            }
        }
        protected int Dimension {
            get {
                if( objective != null )
                {
                    return objective.Dimension;
                }
                return 0;
            }
        }
    }
}
