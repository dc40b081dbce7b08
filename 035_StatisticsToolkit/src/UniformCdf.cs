/*
 * Cumulative distribution of the continuous uniform distribution between lower and upper, clamped
 * to 0 and 1 outside.
 */
namespace Statistics.Toolkit
{
    public class UniformCdf : ICumulativeDistribution
    {
        private readonly double lower;

        private readonly double upper;

        private readonly double inverseWidth;

        public UniformCdf(double lower, double upper)
        {
            this.lower = lower;
            this.upper = upper;
            // Precomputed so each call costs one multiply; e.g. bounds 2 and 6 give 0.25, so
            // Cdf(3) is 0.25.
            inverseWidth = 1.0 / (upper - lower);
        }

        public double Cdf(double value)
        {
            if (value < lower)
            {
                return 0;
            }

            if (value > upper)
            {
                return 1;
            }

            return (value - lower) * inverseWidth;
        }
    }
}
