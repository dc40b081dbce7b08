using System;

namespace Statistics.Toolkit
{
    /// <summary>
    /// Contains methods to calculate the confidence interval of a binomial proportion.
    /// </summary>
    public interface IProportionInterval
    {
        /// <summary>
        /// Estimation of the binomial distribution's parameter, theta.
        /// </summary>
        double Estimate
        {
            get;
        }

        /// <summary>
        /// Calculates the lower boundary of the confidence interval.
        /// </summary>
        /// <param name="confidenceLevel">The desired confidence level.</param>
        /// <returns>The <see cref="Double"/> representing the lower boundary of the estimated binomial distribution parameter.</returns>
        double LowerBound(double confidenceLevel);

        /// <summary>
        /// Calculates the upper boundary of the confidence interval.
        /// </summary>
        /// <param name="confidenceLevel">The desired confidence level.</param>
        /// <returns>The <see cref="Double"/> representing the upper boundary of the estimated binomial distribution parameter.</returns>
        double UpperBound(double confidenceLevel);
    }
}
