/*
 * Compares doubles for near-equality, using a tolerance scaled to the larger operand's decimal
 * magnitude and a number of significant digits.
 */
using System;

namespace IxvalinFilters
{
    public static class DoubleComparisons
    {
        private const int DefaultSignificantDigits = 5;

        public static bool AlmostEquals(this double first, double second, int significantDigits = DefaultSignificantDigits)
        {
            int magnitude = Math.Max(GetMagnitude(first), GetMagnitude(second));
            // Example: 1234.5 against 1234.55 with five digits gives magnitude 3 and tolerance
            // 10^-1 = 0.1, so they match.
            double tolerance = Math.Pow(10d, magnitude + 1 - significantDigits);
            return Math.Abs(first - second) <= tolerance;
        }

        private static int GetMagnitude(double value)
        {
            double absolute = Math.Abs(value);
            if (absolute < double.Epsilon)
            {
                return 0;
            }
            return (int)Math.Floor(Math.Log10(absolute));
        }
    }
}
