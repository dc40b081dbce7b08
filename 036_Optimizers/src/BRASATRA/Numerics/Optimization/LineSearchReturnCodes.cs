namespace BRASATRA.Numerics.Optimization
{
    internal enum LineSearchReturnCodes
    {
        // Loop finished because the new point has sufficient decrease in objective function.
        ObjectiveImproved = 0,
        // Loop finished because the objective did not result in any decrease.
        ObjectiveNotImproved = 1,
        // Loop finished because the maximum number of iterations was exceeded.
        MaximumIterationsReached = 2,
        // An invalid minimum bracket has been determined during line search.
        InvalidMinimumBracket = 3,
        // Objective not set. This signifies a bug in the optimization engine.
        ObjectiveNotSet = 4,
        // Line search state not set. This signifies a bug in the optimization engine.
        StateNotSet = 5,
        // Line search direction not set. This signifies a bug in the optimization engine.
        SearchDirectionNotSet = 6
    }
}
