/*
 * Cumulative distribution of a uniform choice among the integers 0 to count − 1.
 */
namespace Statistics.Toolkit
{
    public class DiscreteUniformCdf : ICumulativeDistribution
    {
        private readonly int count;

        public DiscreteUniformCdf(int count)
        {
            this.count = count;
        }

        public double Cdf(double value)
        {
            if (value < 0)
            {
                return 0;
            }

            if (value > (count - 1))
            {
                return 1.0;
            }

            // Truncation gives non-integers the step below; e.g. count 4 and value 2.7 give 3/4.
            return ((int)value + 1) / (double)count;
        }
    }
}
