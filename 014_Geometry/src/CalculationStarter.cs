/*
 * Starts a SplayCalculator.Calculate run with the given arguments on a background thread and
 * returns the running calculation at once, so callers await it through ResultTask or stop it with
 * Cancel.
 */
using System.Collections.Generic;

namespace Geometry
{
    internal class CalculationStarter : IDataLoader
    {
        public IAsyncLoader<Position> Load(IEnumerable<string> labels, IEnumerable<double> positions, InterpolationMode distribution,
            double totalLoad, ResolutionLevel mode, SmoothingMode formatter)
        {
            var calculation = new BackgroundCalculation<Position>();
            calculation.Start(() => SplayCalculator.Calculate(labels, positions, distribution, totalLoad, mode, formatter));
            return calculation;
        }
    }
}
