/*
 * Finds a step along a direction, starting from a current point, that lowers the objective, and
 * moves the point there. The caller sets the point, value, gradient and direction, calls Search,
 * and reads the new point, value and gradient back. Search checks that this state is present and
 * then dispatches on the method. FixedStep doubles or halves the step until the value drops.
 * BrentSearch brackets a minimum the same way and then narrows it with parabolic and
 * golden-section steps. StrongWolfe expands the step and then zooms in with cubic interpolation
 * until a sufficient-decrease test and a curvature test both pass, or gives up; the step and a
 * first-search flag persist across calls until Restart.
 */
using Numerics.Calculus;
using System;
using BRASATRA.Numerics.Optimization;
namespace Optimizers
{
    /// Searches along a given direction, starting from the current point, for a step that lowers the objective function.
    public class LineSearch {
        private readonly IFunction objective;
        /// <summary>
        /// Unit vector along the direction passed to SearchDirection; every trial point is
        /// currentPoint plus a multiple of it, so step values are distances along the direction.
        /// </summary>
        private double[] searchDirection;
        /// <summary>
        /// Norm of the direction before normalizing; the PreviousStep rule uses it as the first
        /// Wolfe trial, so that trial lands on currentPoint plus the unscaled direction.
        /// </summary>
        private double directionLength;
        private double[] currentPoint;
        private double currentValue;
        private double[] currentGradient;
        /// <summary>
        /// Defaults to FixedStep, the first enum member, until Method is set.
        /// </summary>
        private SearchMethod method;
        private LineSearchSettings settings;
        /// <summary>
        /// Defaults to UnitStep until InitialStep is set.
        /// </summary>
        private InitialStepRule initialStepRule;
        /// <summary>
        /// Trial step along the unit direction; it is kept between calls, so bracketing and the
        /// UnitStep Wolfe search start from wherever the previous search left it.
        /// </summary>
        private double step;
        /// <summary>
        /// Result of the latest Search; starts as StateNotSet.
        /// </summary>
        private LineSearchReturnCodes status = LineSearchReturnCodes.StateNotSet;
        /// <summary>
        /// Bracket output for Brent: three steps measured from currentPoint in increasing order,
        /// the middle one meant to have the lowest value; bracketValues holds the objective at
        /// each.
        /// </summary>
        private readonly double[] bracketSteps = new double[3];
        private readonly double[] bracketValues = new double[3];
        /// <summary>
        /// Cleared at the end of each search that gets past bracketing; Restart sets it again so
        /// the next search picks its initial step afresh.
        /// </summary>
        private bool isFirstSearch = true;
        /// <summary>
        /// Sufficient-decrease constant of the Wolfe test, also subtracted from slopes in
        /// CurvatureTerm.
        /// </summary>
        private const double sufficientDecreaseFactor = 1e-4;
        /// <summary>
        /// Curvature constant; the acceptance bound is (0.4 - 1e-4) times the magnitude of the
        /// initial slope.
        /// </summary>
        private const double curvatureFactor = 0.4;
        /// <summary>
        /// Slope and value at step zero, captured when a Wolfe search begins and used as the
        /// reference by SufficientDecrease and CurvatureTerm.
        /// </summary>
        private double initialSlope;
        private double initialValue;
        internal LineSearch( IFunction function )
        {
            objective = function;

            // Defaults: steps between 1e-6 and 1 and at most 100 bracketing iterations, until
            // Settings replaces them.
            settings.MinimumStep =
                1e-6;
            settings.MaximumStep =
                1;
            settings.MaximumIterations =
                100;
        }
        /// Sets the step limits and the maximum number of iterations. Values that are not positive are ignored, and the whole setting is ignored unless the maximum step exceeds the minimum step.
        internal LineSearchSettings Settings {
            // For example {MinimumStep 0, MaximumStep 2, MaximumIterations 0} passes the check,
            // leaves the minimum and the iteration limit as they were and sets only the maximum
            // step to 2.
            set {
                if( value.MaximumStep > value.MinimumStep )
                {
                    if( value.MinimumStep > 0 )
                    {
                        settings.MinimumStep =
                            value.MinimumStep;
                    }
                    
                    if( value.MaximumStep > 0 )
                    {
                        settings.MaximumStep =
                            value.MaximumStep;
                    }

                    if( value.MaximumIterations > 0 )
                    {
                        settings.MaximumIterations =
                            value.MaximumIterations;
                    }
                }
            }
        }
        internal InitialStepRule InitialStep {
            set {
                initialStepRule = value;
            }
        }
        internal SearchMethod Method {
            set {
                method = value;

                // The strong Wolfe search needs gradients, so for an objective without them the
                // request falls back to BrentSearch.
                if( !( objective is IDifferentiableFunction ) && method == SearchMethod.StrongWolfe )
                {
                    method = SearchMethod.BrentSearch;
                }
            }
        }
        internal double[] SearchDirection {
            set {
                // A direction of the wrong length is ignored silently, leaving the previous
                // direction in place.
                if( value.Length == Dimension )
                {
                    // Taken before normalizing, because only the unit vector is stored.
                    directionLength = VectorOps.Norm( value );
                    searchDirection = VectorOps.Normalize( value );
                }
            }
        }
        internal double[] CurrentPoint {
            get {
                // Returns a copy, so callers cannot change the search's point through it.
                return (double[])currentPoint.Clone();
            }
            set {
                // A point of the wrong length is ignored, keeping the previous point.
                if( value.Length == Dimension )
                {
                    currentPoint = (double[])value.Clone();
                }
            }
        }
        internal double CurrentValue {
            get {
                return currentValue;
            }
            set {
                currentValue = value;
            }
        }
        internal double[] CurrentGradient {
            get {
                // Returns the array itself, not a copy; this class only ever replaces the
                // reference and never writes into the array.
                return currentGradient;
            }
            set {
                currentGradient = value;
            }
        }
        /// <summary>
        /// Reports a missing objective, point or direction without searching; the checks run in
        /// that order and each overwrites status, so when several are missing the last one found is
        /// returned.
        /// </summary>
        internal LineSearchReturnCodes Search()
        {
            bool notReady = false;

            if( objective == null )
            {
                status = LineSearchReturnCodes.ObjectiveNotSet;
                notReady = true;
            }

            if( currentPoint == null )
            {
                status = LineSearchReturnCodes.StateNotSet;
                notReady = true;
            }

            if( searchDirection == null )
            {
                status = LineSearchReturnCodes.SearchDirectionNotSet;
                notReady = true;
            }

            if( !notReady )
            {
                status = RunSearch();
            }

            return status;
        }
        /// <summary>
        /// Makes the next bracketing start from the geometric mean of the step limits and the next
        /// UnitStep Wolfe search start from 1.
        /// </summary>
        internal void Restart()
        {
            isFirstSearch = true;
        }
        private LineSearchReturnCodes RunSearch()
        {
            if( method == SearchMethod.StrongWolfe )
            {
                status = StrongWolfeSearch();
            }
            else
            {
                // Any bracketing result other than improvement returns at once, which also leaves
                // isFirstSearch unchanged.
                status = Bracket();
                if( status != LineSearchReturnCodes.ObjectiveImproved )
                {
                    return status;
                }

                // For FixedStep the bracketing alone has already moved the point.
                if( method == SearchMethod.BrentSearch ) //minimum employing quadratic form
                {
                    status = BrentMinimize();
                }
            }

            // Reached only after a Wolfe search or a successful bracketing, so after a failed
            // bracketing the next search again starts from its initial step.
            isFirstSearch = false;

            return status;
        }
        /// <summary>
        /// Doubles the step while the value keeps falling, or halves it while it does not, and
        /// records three steps around the lowest value seen, all measured from currentPoint. On
        /// success only FixedStep moves currentPoint; BrentSearch needs it unchanged because its
        /// bracket steps are offsets from it.
        /// </summary>
        private LineSearchReturnCodes Bracket()
        {
            if( isFirstSearch )
            {
                // Geometric mean of the limits; with the defaults 1e-6 and 1 this is 1e-3.
                step = Math.Sqrt( settings.MinimumStep * settings.MaximumStep );
            }

            bracketSteps[ 0 ] = 0;
            bracketValues[ 0 ] = currentValue;

            // basePoint walks forward during expansion, while currentPoint stays as the origin of
            // the bracket steps.
            double[] basePoint = (double[])currentPoint.Clone();

            double[] trialPoint = VectorOps.Add( basePoint, 
                                            VectorOps.Scaled( searchDirection, step ) );

            double baseValue = currentValue;
            double trialValue = objective.Evaluate( trialPoint );

            if( trialValue < baseValue )
            {
                double lastStep = 0;
                int iteration = 0;

                while( trialValue < baseValue && iteration < settings.MaximumIterations )
                {
                    iteration++;

                    // Positions accumulate from currentPoint: with a start of s and no cap, the
                    // trials sit at s, 3s, 7s, 15s, and after each pass the bracket holds the
                    // previous base, the new base and the new trial.
                    bracketSteps[ 0 ] += lastStep;
                    bracketValues[ 0 ] = baseValue;

                    basePoint = (double[])trialPoint.Clone();
                    baseValue = trialValue;

                    bracketSteps[ 1 ] = bracketSteps[ 0 ] + step;
                    bracketValues[ 1 ] = trialValue;

                    lastStep = step;

                    // Capped at MaximumStep, so once the cap is hit the trials advance by equal
                    // increments.
                    step *= 2;
                    if( step > settings.MaximumStep )
                    {
                        step = settings.MaximumStep;
                    }

                    trialPoint = VectorOps.Add( basePoint, 
                                            VectorOps.Scaled( searchDirection, step ) );

                    trialValue = objective.Evaluate( trialPoint );

                    bracketSteps[ 2 ] = bracketSteps[ 1 ] + step;
                    bracketValues[ 2 ] = trialValue;
                }

                // Hitting the limit takes this path even if the last trial also stopped the
                // decrease; the point still moves to the lower of base and trial, and the gradient
                // is refreshed there.
                if( iteration == settings.MaximumIterations )
                {
                    if( trialValue < baseValue )
                    {
                        currentPoint = (double[])trialPoint.Clone();
                        currentValue = trialValue;

                        if( objective is IDifferentiableFunction )
                        {
                            currentGradient = ( objective as IDifferentiableFunction ).Gradient( currentPoint );
                        }
                    }
                    else
                    {
                        currentPoint = (double[])basePoint.Clone();
                        currentValue = baseValue;

                        if( objective is IDifferentiableFunction )
                        {
                            currentGradient = ( objective as IDifferentiableFunction ).Gradient( currentPoint );
                        }
                    }

                    return LineSearchReturnCodes.MaximumIterationsReached;
                }

                // Halving undoes the last doubling, so when no cap intervened the next search
                // starts from the last step taken.
                step /= 2;

                if( method == SearchMethod.FixedStep )
                {
                    // FixedStep accepts the lowest point found, the last base, and refreshes the
                    // gradient there.
                    currentPoint = (double[])basePoint.Clone();
                    currentValue = baseValue;

                    if( objective is IDifferentiableFunction )
                    {
                        currentGradient = ( objective as IDifferentiableFunction ).Gradient( currentPoint );
                    }
                }
                return LineSearchReturnCodes.ObjectiveImproved;
            }

            // Shrinking branch: halves the step from the unmoved origin until a trial improves or
            // the step reaches MinimumStep. If 1e-3 fails and 5e-4 improves, the bracket becomes
            // 0, 5e-4 and 1e-3.
            while( trialValue >= baseValue && step > settings.MinimumStep )
            {
                bracketSteps[ 2 ] = step;
                bracketValues[ 2 ] = trialValue;

                step /= 2;

                // Clamped to MinimumStep; that step is evaluated once, and the loop then stops
                // because step no longer exceeds the minimum.
                if( step < settings.MinimumStep )
                {
                    step = settings.MinimumStep;
                }

                trialPoint = VectorOps.Add( basePoint, 
                                        VectorOps.Scaled( searchDirection, step ) );

                trialValue = objective.Evaluate( trialPoint );

                bracketSteps[ 1 ] = step;
                bracketValues[ 1 ] = trialValue;
            }

            if( trialValue < baseValue )
            {
                if( method == SearchMethod.FixedStep )
                {
                    currentPoint = (double[])trialPoint.Clone();
                    currentValue = trialValue;

                    if( objective is IDifferentiableFunction )
                    {
                        currentGradient = ( objective as IDifferentiableFunction ).Gradient( currentPoint );
                    }
                }
                return LineSearchReturnCodes.ObjectiveImproved;
            }

            // Even the smallest allowed step failed to lower the value.
            return LineSearchReturnCodes.ObjectiveNotImproved;
        }

        /// <summary>
        /// Narrows the bracket by Brent's method. It keeps an interval [lower, upper] that holds
        /// the minimum, best as the lowest point so far and second and third as the next lowest. It
        /// tries the vertex of a parabola through these three and falls back to a golden-section
        /// step when the parabola is unreliable. After a valid bracket it moves currentPoint by
        /// best, whose value is never above the bracket's middle value and so lies below the
        /// starting value.
        /// </summary>
        private LineSearchReturnCodes BrentMinimize()
        {
            // The steps must be in increasing order and the middle value must not exceed either
            // end; otherwise the bracket is rejected.
            if( bracketSteps[ 0 ] > bracketSteps[ 1 ] || bracketSteps[ 0 ] > bracketSteps[ 2 ] 
                                      || bracketSteps[ 1 ] > bracketSteps[ 2 ] )
            {
                return LineSearchReturnCodes.InvalidMinimumBracket;
            }

            if( bracketValues[ 1 ] > bracketValues[ 0 ] || bracketValues[ 1 ] > bracketValues[ 2 ] )
            {
                return LineSearchReturnCodes.InvalidMinimumBracket;
            }

            // Relative tolerance of about 1.05e-8, scaled by |best| below; the tiny absolute term
            // keeps the tolerance above zero when best is 0.
            double relativeTolerance = Math.Sqrt( 1.11e-16 );
            // Golden-section fraction, about 0.382.
            double goldenSection = 0.5 * ( 3 - Math.Sqrt( 5 ) );
            double absoluteTolerance = 1.11e-19;

            double lower, upper, best, second, third, trial, middle;
            double stepChange = 0;
            double trialValue, thirdValue, secondValue, bestValue;
            double olderChange, numerator, denominator, secondTerm, tolerance, doubleTolerance;
            double lastChange = 0;

            lower = bracketSteps[ 0 ] < bracketSteps[ 2 ] ? bracketSteps[ 0 ] : bracketSteps[ 2 ];
            upper = bracketSteps[ 0 ] > bracketSteps[ 2 ] ? bracketSteps[ 0 ] : bracketSteps[ 2 ];
            best = bracketSteps[ 1 ];
            bestValue = bracketValues[ 1 ];

            // The end with the lower value becomes second and the other end becomes third.
            if( bracketValues[ 0 ] > bracketValues[ 2 ] )
            {
                second = bracketSteps[ 2 ];
                secondValue = bracketValues[ 2 ];
                third = bracketSteps[ 0 ];
                thirdValue = bracketValues[ 0 ];
            }
            else
            {
                second = bracketSteps[ 0 ];
                secondValue = bracketValues[ 0 ];
                third = bracketSteps[ 2 ];
                thirdValue = bracketValues[ 2 ];
            }

            // Capped at 100 iterations regardless of settings.MaximumIterations.
            for( int iteration = 0; iteration < 100 /*max. number of iterations*/; iteration++ )
            {
                middle = 0.5 * ( lower + upper );
                doubleTolerance = 2 * ( tolerance = relativeTolerance * Math.Abs( best ) + absoluteTolerance );

                // |best - middle| + (upper - lower)/2 equals the larger of best - lower and upper
                // - best, so the loop stops once both ends lie within doubleTolerance of best, or
                // once the interval is shorter than MinimumStep.
                if( Math.Abs( best - middle ) <= doubleTolerance - 0.5 * ( upper - lower ) 
                    || upper - lower < settings.MinimumStep )
                {
                    break;
                }

                // A parabola is tried only after a previous move larger than tolerance, and always
                // in the first two iterations.
                if( Math.Abs( lastChange ) > tolerance || iteration < 2 )
                {
                    // best + numerator/denominator is the vertex of the parabola through best,
                    // second and third; the sign is moved onto numerator so that denominator ends
                    // up non-negative.
                    secondTerm = ( best - second ) * ( bestValue - thirdValue );
                    denominator = ( best - third ) * ( bestValue - secondValue );
                    numerator = ( best - third ) * denominator - ( best - second ) * secondTerm;
                    denominator = 2 * ( denominator - secondTerm );
                    if( denominator > 0 )
                    {
                        numerator = -numerator;
                    }
                    denominator = Math.Abs( denominator );

                    // olderChange becomes the move made two iterations back, which the rejection
                    // test below compares against.
                    olderChange = lastChange;
                    lastChange = stepChange;

                    // && binds tighter than ||, so the parabola is rejected when, after the first
                    // two iterations, it would move at least half as far as the move before last,
                    // or whenever its vertex falls on or outside lower and upper.
                    if( Math.Abs( numerator ) >= Math.Abs( 0.5 * denominator * olderChange ) 
                        && iteration > 1 
                        || ( numerator <= denominator * ( lower - best ) 
                        || numerator >= denominator * ( upper - best ) ) )
                    {
                        lastChange = best >= middle ? lower - best : upper - best;
                        stepChange = goldenSection * lastChange;
                    }
                    else
                    {
                        stepChange = numerator / denominator;
                        trial = best + stepChange;

                        // A vertex within doubleTolerance of either end is replaced by a move of
                        // tolerance toward the midpoint.
                        if( trial - lower < doubleTolerance || upper - trial < doubleTolerance )
                        {
                            stepChange = CopySign( tolerance, middle - best );
                        }
                    }
                }
                else
                {
                    // Golden-section step into the larger part: with lower 0, upper 1 and best 0.2
                    // the move is 0.382 * 0.8, about 0.306, giving a trial near 0.506.
                    lastChange = best >= middle ? lower - best : upper - best;
                    stepChange = goldenSection * lastChange;
                }

                // Every trial moves at least tolerance away from best, so no two evaluations fall
                // at nearly the same step.
                trial = Math.Abs( stepChange ) >= tolerance ? 
                    best + stepChange : 
                    best + CopySign( tolerance, stepChange );

                // Trials are offsets from the unmoved currentPoint, which is the origin of the
                // bracket.
                double[] trialPoint = 
                    VectorOps.Add( currentPoint, VectorOps.Scaled( searchDirection, trial ) );
                trialValue = objective.Evaluate( trialPoint );

                // The trial is not worse than best, so the interval shrinks to the side of best
                // that holds the trial, and best, second and third each shift down one place.
                if( trialValue <= bestValue )
                {
                    if( trial >= best )
                    {
                        lower = best;
                    }
                    else
                    {
                        upper = best;
                    }

                    Shift( ref third, ref second, ref best, trial );
                    Shift( ref thirdValue, ref secondValue, ref bestValue, trialValue );
                }
                else
                {
                    // The trial is worse, so it becomes the new end on its own side and may
                    // replace second or third if it beats them.
                    if( trial < best )
                    {
                        lower = trial;
                    }
                    else
                    {
                        upper = trial;
                    }

                    if( trialValue <= secondValue || second == best )
                    {
                        third = second;
                        second = trial;
                        thirdValue = secondValue;
                        secondValue = trialValue;
                    }
                    else if( trialValue <= thirdValue || third == best || third == second )
                    {
                        third = trial;
                        thirdValue = trialValue;
                    }
                }
            }

            currentPoint = VectorOps.Add( currentPoint, VectorOps.Scaled( searchDirection, best ) );
            // Kept as the accepted distance, so the next bracketing starts from it.
            step = best;
            currentValue = bestValue;

            if( objective is IDifferentiableFunction )
            {
                currentGradient = ( objective as IDifferentiableFunction ).Gradient( currentPoint );
            }

            return LineSearchReturnCodes.ObjectiveImproved;
        }
        /// <summary>
        /// A zero or positive sign gives +magnitude.
        /// </summary>
        private double CopySign( double magnitude, double sign )
        {
            if( sign >= 0 )
            {
                return magnitude;
            }

            return -magnitude;
        }
        /// <summary>
        /// Rolls the three values: first takes second, second takes third, and third takes next.
        /// </summary>
        private void Shift( ref double first, ref double second, 
                           ref double third, double next )
        {
            first = second;
            second = third;
            third = next;
        }
        /// <summary>
        /// Works on psi(t) = f(t) - f(0) - 1e-4 * t * f'(0): SufficientDecrease returns psi and
        /// CurvatureTerm returns psi'. The first trials are accepted when psi &lt; 0 and |psi'|
        /// &lt;= (0.4 - 1e-4) * |f'(0)|; the zoom loop instead requires psi below its value at the
        /// low end. Each accepting path evaluates at the accepted step just before moving, so
        /// currentValue and currentGradient then belong to the new point.
        /// </summary>
        private LineSearchReturnCodes StrongWolfeSearch()
        {
            // PreviousStep starts each search at the length of the unnormalized direction, so that
            // direction is first tried at full size; UnitStep sets 1 only on the first search and
            // otherwise keeps the previous step.
            if( initialStepRule == InitialStepRule.PreviousStep )
            {
                step = directionLength;
            }
            else if( isFirstSearch )
            {
                step = 1;
            }

            // A carried-over step below MinimumStep ends the search at once, without evaluating.
            if( step < settings.MinimumStep )
            {
                return LineSearchReturnCodes.ObjectiveNotImproved;
            }

            // Component of the gradient along the unit direction; it is negative when the
            // direction descends.
            initialSlope = DirectionalSlope( currentGradient );
            initialValue = currentValue;

            double lowStep, highStep, lowValue, highValue, lowSlope, highSlope;
            double trialValue = EvaluateAt( step );
            double decrease = SufficientDecrease( step, trialValue );
            double slope = DirectionalDerivativeAt( step );
            double curvature = CurvatureTerm( slope );

            // With initialSlope -10 the bound is 3.999, so a step is accepted if it lowers psi and
            // the new slope lies between about -4.0 and 3.998.
            if( decrease < 0 && Math.Abs( curvature ) <= ( curvatureFactor - sufficientDecreaseFactor ) * Math.Abs( initialSlope ) )
            {
                currentPoint = VectorOps.Add( currentPoint, 
                                        VectorOps.Scaled( searchDirection, step ) );
                return LineSearchReturnCodes.ObjectiveImproved;
            }

            // While psi is still below zero and its slope is not yet positive, the minimum lies
            // further out, so the step is multiplied by 4.
            while( decrease < 0 && curvature <= 0 )
            {
                step *= 4;
                trialValue = EvaluateAt( step );
                decrease = SufficientDecrease( step, trialValue );
                slope = DirectionalDerivativeAt( step );
                curvature = CurvatureTerm( slope );

                if( decrease < 0 && Math.Abs( curvature ) <= ( curvatureFactor - sufficientDecreaseFactor ) * Math.Abs( initialSlope ) )
                {
                    break;
                }
            }

            if( decrease < 0 && Math.Abs( curvature ) <= ( curvatureFactor - sufficientDecreaseFactor ) * Math.Abs( initialSlope ) )
            {
                currentPoint = VectorOps.Add( currentPoint, 
                                        VectorOps.Scaled( searchDirection, step ) );
                return LineSearchReturnCodes.ObjectiveImproved;
            }

            // low is the end with the smaller psi, not the smaller step: here it is the trial,
            // with 0 as the high end, so the interval runs backwards.
            if( decrease < 0 && curvature > 0 )
            {
                lowStep = step;
                lowValue = trialValue;
                lowSlope = slope;
                highStep = 0;
                highValue = initialValue;
                highSlope = initialSlope;
            }
            else
            {
                // Otherwise the trial did not lower psi, so the minimum lies between 0 and the
                // trial.
                lowStep = 0;
                lowValue = initialValue;
                lowSlope = initialSlope;
                highStep = step;
                highValue = trialValue;
                highSlope = slope;
            }

            // Interpolated from the raw values and slopes at the two ends; NaN means the cubic
            // gave no usable minimum.
            step = CubicMinimum( lowStep, highStep, lowValue, lowSlope, highValue, highSlope );

            if( double.IsNaN( step ) )
            {
                return LineSearchReturnCodes.ObjectiveNotImproved;
            }

            // Keeps the step at least 1% of the interval away from each end: low 0 and high 1
            // clamp a cubic result of 0.001 to 0.01. The else branch handles a backward interval,
            // where low 2 and high 0 keep the step within [0.02, 1.98].
            if( highStep > lowStep )
            {
                if( step < lowStep + 0.01 * ( highStep - lowStep ) )
                {
                    step = lowStep + 0.01 * ( highStep - lowStep );
                }
            
                if( step > highStep - 0.01 * ( highStep - lowStep ) )
                {
                    step = highStep - 0.01 * ( highStep - lowStep );
                }
            }
            else
            {
                if( step > lowStep + 0.01 * ( highStep - lowStep ) )
                {
                    step = lowStep + 0.01 * ( highStep - lowStep );
                }
                
                if( step < highStep - 0.01 * ( highStep - lowStep ) )
                {
                    step = highStep - 0.01 * ( highStep - lowStep );
                }
            }

            trialValue = EvaluateAt( step );
            decrease = SufficientDecrease( step, trialValue );
            slope = DirectionalDerivativeAt( step );
            curvature = CurvatureTerm( slope );
            // psi at the low end, the value each new trial must beat.
            double lowDecrease = SufficientDecrease( lowStep, lowValue );

            bool intervalTooSmall = false;

            // Zoom loop: continues while the trial fails to beat the low end or fails the
            // curvature test.
            while( decrease >= lowDecrease 
                   || Math.Abs( curvature ) > ( curvatureFactor - sufficientDecreaseFactor ) * Math.Abs( initialSlope ) )
            {
                // The flag is checked only here, so one more trial is evaluated after the interval
                // falls below 2 * MinimumStep before the search gives up.
                if( intervalTooSmall )
                {
                    return LineSearchReturnCodes.ObjectiveNotImproved;
                }

                // The trial is no better than low, so it becomes the high end.
                if( decrease >= lowDecrease )
                {
                    highStep = step;
                    highValue = trialValue;
                    highSlope = slope;
                }
                else if( curvature * ( step - lowStep ) < 0 )
                {
                    // The trial beats low and psi' at the trial still points on toward the high
                    // end, so the trial replaces low and high stays.
                    lowStep = step;
                    lowValue = trialValue;
                    lowSlope = slope;
                }
                else
                {
                    // psi' points back toward low, so the minimum lies between low and the trial:
                    // the old low becomes high and the trial becomes low.
                    highStep = lowStep;
                    highValue = lowValue;
                    highSlope = lowSlope;
                    lowStep = step;
                    lowValue = trialValue;
                    lowSlope = slope;
                }

                if( Math.Abs( lowStep - highStep ) < 2 * settings.MinimumStep )
                {
                    intervalTooSmall = true;
                }

                step = CubicMinimum( lowStep, highStep, lowValue, lowSlope, highValue, highSlope );

                if( double.IsNaN( step ) )
                {
                    return LineSearchReturnCodes.ObjectiveNotImproved;
                }

                if( highStep > lowStep )
                {
                    if( step < lowStep + 0.01 * ( highStep - lowStep ) )
                    {
                        step = lowStep + 0.01 * ( highStep - lowStep );
                    }

                    if( step > highStep - 0.01 * ( highStep - lowStep ) )
                    {
                        step = highStep - 0.01 * ( highStep - lowStep );
                    }
                }
                else
                {
                    if( step > lowStep + 0.01 * ( highStep - lowStep ) )
                    {
                        step = lowStep + 0.01 * ( highStep - lowStep );
                    }

                    if( step < highStep - 0.01 * ( highStep - lowStep ) )
                    {
                        step = highStep - 0.01 * ( highStep - lowStep );
                    }
                }

                trialValue = EvaluateAt( step );
                decrease = SufficientDecrease( step, trialValue );
                slope = DirectionalDerivativeAt( step );
                curvature = CurvatureTerm( slope );
                lowDecrease = SufficientDecrease( lowStep, lowValue );
            }

            // currentValue and currentGradient already hold the values at this step from the last
            // evaluations in the loop.
            currentPoint = VectorOps.Add( currentPoint, VectorOps.Scaled( searchDirection, step ) );
      
            return LineSearchReturnCodes.ObjectiveImproved;
        }

        /// <summary>
        /// Stores each trial value in currentValue, so after any Wolfe evaluation it holds the
        /// latest trial's value.
        /// </summary>
        private double EvaluateAt( double trialStep )
        {
            double[] trialPoint = VectorOps.Add( currentPoint, 
                                             VectorOps.Scaled( searchDirection, trialStep ) );
            currentValue = objective.Evaluate( trialPoint );

            return currentValue;
        }

        private double DirectionalDerivativeAt( double trialStep )
        {
            double[] trialPoint = VectorOps.Add( currentPoint, 
                                             VectorOps.Scaled( searchDirection, trialStep ) );
            return DirectionalDerivative( trialPoint );
        }

        private double SufficientDecrease( double trialStep, double value )
        {
            return value - initialValue - sufficientDecreaseFactor * trialStep * initialSlope;
        }

        private double CurvatureTerm( double slope )
        {
            return slope - sufficientDecreaseFactor * initialSlope;
        }

        /// <summary>
        /// Also replaces currentGradient with the gradient at the trial point; the division is by
        /// the norm of the unit direction, which is about 1.
        /// </summary>
        private double DirectionalDerivative( double[] point )
        {
            if( objective is IDifferentiableFunction )
            {
                currentGradient = ( objective as IDifferentiableFunction ).Gradient( point );
                return VectorOps.DotProduct( currentGradient, searchDirection ) 
                       / VectorOps.Norm( searchDirection );
            }

            // Reached only for an objective without gradients, which the Method setter keeps out
            // of the Wolfe search.
            throw new Exception( "Directional derivative can only "
                                 + "be computed if the objective function "
                                 + "provides a gradient." );
        }

        private double DirectionalSlope( double[] gradient )
        {
            return VectorOps.DotProduct( gradient, searchDirection ) / VectorOps.Norm( searchDirection );
        }
        /// <summary>
        /// Fits p(t) = c0 + c1 t + c2 t^2 + c3 t^3 to the value and slope at both steps by solving
        /// a 4x4 system, and returns the stationary point of p that is a minimum, or NaN when there
        /// is none. Value 0 and slope -1 at t = 0 with value 0 and slope 1 at t = 2 give c3 = 0, c2
        /// = 0.5 and c1 = -1, so the quadratic branch returns 1.
        /// </summary>
        private double CubicMinimum( double firstStep, double secondStep, double firstValue, 
                              double firstSlope, double secondValue, double secondSlope )
        {
            double[,] system = new double[ 4, 4 ] { 
                { 1, firstStep, firstStep * firstStep, firstStep * firstStep * firstStep }, 
                { 0, 1, 2 * firstStep, 3 * firstStep * firstStep }, 
                { 1, secondStep, secondStep * secondStep, secondStep * secondStep * secondStep }, 
                { 0, 1, 2 * secondStep, 3 * secondStep * secondStep } 
            };

            double[] rightHandSide = new double[ 4 ] { firstValue, firstSlope, secondValue, secondSlope };

            double[] coefficients = MatrixVectorOps.SolveLinearSystem( system, rightHandSide );

            // When the cubic term is negligible next to the quadratic one, the quadratic vertex
            // -c1/(2 c2) is used, but only if the parabola opens upward.
            if( Math.Abs( coefficients[ 3 ] * Math.Max( firstStep, secondStep ) ) 
                < Math.Abs( 1e-6 * coefficients[ 2 ] ) )
            {
                if( coefficients[ 2 ] <= 0 )
                {
                    return Double.NaN;
                }

                return -0.5 * coefficients[ 1 ] / coefficients[ 2 ];
            }

            double center = -coefficients[ 2 ] / ( 3 * coefficients[ 3 ] );
            // The roots of p'(t) = 3 c3 t^2 + 2 c2 t + c1 are center plus or minus the square root
            // of the discriminant; a negative discriminant means p has no stationary point.
            double discriminant = center * center - coefficients[ 1 ] / ( 3 * coefficients[ 3 ] );

            if( discriminant < 0 )
            {
                return Double.NaN;
            }

            double upperRoot = -coefficients[ 2 ] / ( 3 * coefficients[ 3 ] ) 
                          + Math.Sqrt( discriminant );
            double lowerRoot = -coefficients[ 2 ] / ( 3 * coefficients[ 3 ] ) 
                          - Math.Sqrt( discriminant );

            // Picks the root where p''(t) = 6 c3 t + 2 c2 is positive, testing half of that
            // expression; otherwise the lower root is returned.
            if( 3 * coefficients[ 3 ] * upperRoot + coefficients[ 2 ] > 0 )
            {
                return upperRoot;
            }

            return lowerRoot;
        }

        /// <summary>
        /// Zero when there is no objective, so the length checks then accept only empty arrays.
        /// </summary>
        private int Dimension {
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
