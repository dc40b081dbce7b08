/*
 * Estimates a mean with a normal-approximation confidence margin: the constructor turns the level
 * into a two-sided standard normal quantile, and Estimate scales the standard error by it. The
 * values are enumerated twice, so the sequence must yield the same items each time.
 */
using System;
using System.Collections.Generic;
using MathNet.Numerics.Distributions;

namespace Statistics.Toolkit
{
    public class MeanConfidenceEstimator : IMeanEstimator
    {
        private readonly double quantile;

        public MeanConfidenceEstimator(double confidenceLevel)
        {
            var alpha = 1.0 - confidenceLevel;
            // E.g. level 0.95 gives alpha 0.05 and a quantile of about 1.96.
            quantile = Normal.InvCDF(0.0, 1.0, 1 - 0.5 * alpha);
        }

        public MeanEstimate Estimate(IEnumerable<double> values)
        {
            var sum = 0.0;
            var count = 0;

            foreach (var value in values)
            {
                count++;
                sum += value;
            }

            var mean = sum / count;
            var squaredDeviations = 0.0;

            foreach (var value in values)
            {
                var deviation = value - mean;
                squaredDeviations += deviation * deviation;
            }

            // Sample variance with n − 1; a single value divides zero by zero and the margin
            // becomes NaN.
            var variance = squaredDeviations / (count - 1);
            var margin = quantile * Math.Sqrt(variance / count);

            return new MeanEstimate(sum / count, margin);
        }

        public class MeanEstimate
        {
            private readonly double meanValue;
            private readonly double marginValue;

            public MeanEstimate(double mean, double margin)
            {
                meanValue = mean;
                marginValue = margin;
            }

            public double Mean => meanValue;

            public double Margin => marginValue;
        }
    }
}
