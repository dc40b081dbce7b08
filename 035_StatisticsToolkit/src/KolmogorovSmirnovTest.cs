/*
 * Runs a one-sample Kolmogorov–Smirnov test against a supplied distribution: the critical factor
 * is fixed from the significance, and IsConsistent compares the largest gap between the empirical
 * and supplied CDF with that factor over the square root of the sample count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Statistics.Toolkit
{
    public class KolmogorovSmirnovTest
    {
        private readonly ICumulativeDistribution distribution;

        private readonly double criticalFactor;

        public KolmogorovSmirnovTest(ICumulativeDistribution distribution, double significance)
        {
            // E.g. significance 0.05 gives about 1.358, so 100 samples face a threshold near
            // 0.136.
            criticalFactor = Math.Sqrt(-0.5 * Math.Log(significance * 0.5));
            this.distribution = distribution;
        }

        public bool IsConsistent(IEnumerable<double> samples)
        {
            var sorted = samples.ToList();
            sorted.Sort();
            double count = sorted.Count();
            var maxDistance = 0.0;

            for (var i = 0; i < sorted.Count; i++)
            {
                var current = sorted[i];
                // Sentinels make the end values always check their outer side; with ties, only the
                // first copy checks the left limit and only the last the right.
                var previous = i == 0 ? sorted[0] - 1 : sorted[i - 1];
                var next = i + 1 == sorted.Count ? sorted[i] + 1 : sorted[i + 1];

                if (current > previous)
                {
                    var below = JustBelow(current);
                    var lowerStep = (i + 0) / count;
                    var lowerDistance = Math.Abs(distribution.Cdf(below) - lowerStep);
                    maxDistance = Math.Max(maxDistance, lowerDistance);
                }

                if (current < next)
                {
                    var upperStep = (i + 1) / count;
                    var upperDistance = Math.Abs(distribution.Cdf(current) - upperStep);
                    maxDistance = Math.Max(maxDistance, upperDistance);
                }
            }

            // With no samples the count is zero, the threshold is infinite and the test passes.
            var threshold = criticalFactor / Math.Sqrt(count);

            return maxDistance <= threshold;
        }

        private double JustBelow(double value)
        {
            // The offset is relative, but never below the smallest positive double, so zero still
            // moves.
            var offset = Math.Abs(value) / 10000000000.0;

            return value - Math.Max(offset, double.Epsilon);
        }
    }
}
