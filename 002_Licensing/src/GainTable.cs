/*
 * Holds a fixed list of gain steps, from 6 down to -60, and snaps an arbitrary gain to one of
 * them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Licensing
{
    public static class GainTable
    {
        public static readonly IReadOnlyList<double> GainValues = new ReadOnlyCollection<double>(new[]
            {6, 5, 4, 3, 2, 1, 0d, -1, -2, -3, -4, -5, -6, -7, -8, -9, -10, -11, -12, -60});

        public static double LookupGain(double gain)
        {
            var values = new List<double>(GainValues);

            // Reversing a copy gives ascending order (-60, -12, …, 6) for the closest-index lookup
            // without touching the shared read-only list.
            values.Reverse();

            var sorted = values.ToArray();

            return sorted[Persistence2.SettingsExtensions.FindClosestIndex(sorted, gain)];
        }
    }
}
