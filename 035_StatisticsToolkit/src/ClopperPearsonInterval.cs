/*
 * Computes an exact binomial-proportion confidence interval from beta-distribution quantiles; the
 * counts are fixed at construction and each bound call takes its own confidence level.
 */
using MathNet.Numerics.Distributions;

namespace Statistics.Toolkit
{
    public class ClopperPearsonInterval : IProportionInterval
    {
        private readonly int successCount;
        private readonly int trialCount;
        private readonly double estimateValue;

        public ClopperPearsonInterval(int successes, int trials)
        {
            trialCount = trials;
            successCount = successes;
            // The cast makes this a floating-point division, so zero trials yields NaN or infinity
            // instead of an exception.
            estimateValue = (double)successes / trials;
        }

        public double Estimate => estimateValue;

        public double LowerBound(double confidenceLevel)
        {
            if (successCount == 0)
            {
                return 0.0;
            }

            // Takes the lower-tail quantile at half of one minus the level, e.g. 0.025 for 0.95;
            // zero successes is answered first because the first beta shape would be zero.
            return Beta.InvCDF(successCount, trialCount - successCount + 1, 0.5 * (1 - confidenceLevel));
        }

        public double UpperBound(double confidenceLevel)
        {
            if (successCount == trialCount)
            {
                return 1;
            }

            // Mirrors the lower bound with the upper-tail quantile, e.g. 0.975 for 0.95, and
            // returns 1 outright when every trial succeeded.
            return Beta.InvCDF(successCount + 1, trialCount - successCount, (0.5 + 0.5 * confidenceLevel));
        }
    }
}
