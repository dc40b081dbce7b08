/*
 * Contract for a cumulative distribution function, which the Kolmogorov–Smirnov test queries.
 */
namespace Statistics.Toolkit
{
    public interface ICumulativeDistribution
    {
        double Cdf(double value);
    }
}
