using System;
using System.Linq;
using MathNet.Numerics.Distributions;
using Statistics.Toolkit;
using Xunit;
using Vector3 = Geometry.Vector3;

namespace Tests
{
    public class StatisticsToolkitTests
    {
        private static double[] Uniform(int seed, int count)
        {
            var random = new XorShiftRandom(seed);
            return Enumerable.Range(0, count).Select(i => random.NextRaw() / (double)ulong.MaxValue).ToArray();
        }

        [Fact]
        public void ClopperPearsonBoundsLeaveHalfTheMissingConfidenceInEachTail()
        {
            int k = 7, n = 20;
            double level = 0.9;
            var interval = new ClopperPearsonFactory().CreateInterval(k, n);

            Assert.Equal((double)k / n, interval.Estimate);
            // At the lower bound k or more successes have probability (1 - level) / 2; at the upper
            // bound k or fewer have.
            Assert.Equal(0.5 * (1 - level), 1 - Binomial.CDF(interval.LowerBound(level), n, k - 1), 6);
            Assert.Equal(0.5 * (1 - level), Binomial.CDF(interval.UpperBound(level), n, k), 6);
            Assert.Equal(0, new ClopperPearsonInterval(0, n).LowerBound(level));
            Assert.Equal(1, new ClopperPearsonInterval(n, n).UpperBound(level));
        }

        [Fact]
        public void MeanEstimateUsesTheNormalQuantileOfTheSampleStandardError()
        {
            var values = Uniform(3, 40).Select(u => 10 + 4 * u).ToArray();
            var estimate = new NormalMeanFactory().CreateEstimator(0.95).Estimate(values);
            var standardError = MathNet.Numerics.Statistics.Statistics.StandardDeviation(values) / Math.Sqrt(values.Length);

            Assert.Equal(values.Average(), estimate.Mean, 12);
            Assert.Equal(0.975, Normal.CDF(0, 1, estimate.Margin / standardError), 9);
        }

        [Fact]
        public void XorShiftSamplesPassKolmogorovSmirnovAndSkewedOnesFail()
        {
            Assert.Equal(Uniform(5, 10), Uniform(5, 10));
            Assert.NotEqual(Uniform(5, 10), Uniform(6, 10));

            var test = new KolmogorovSmirnovTest(new UniformCdf(0, 1), 0.05);
            Assert.True(test.IsConsistent(Uniform(7, 500)));
            Assert.False(test.IsConsistent(Uniform(7, 500).Select(u => u * u)));

            // Whole numbers 0 to 3 give runs of tied samples.
            var discrete = new KolmogorovSmirnovTest(new DiscreteUniformCdf(4), 0.05);
            Assert.True(discrete.IsConsistent(Uniform(8, 400).Select(u => Math.Floor(4 * u))));
            Assert.False(discrete.IsConsistent(Uniform(8, 400).Select(u => Math.Floor(3 * u))));
        }

        [Fact]
        public void SphereSamplesAreUnitAndBalanced()
        {
            var sampler = new UnitSphereSampler(11);
            var samples = Enumerable.Range(0, 2000).Select(i => sampler.SampleDirection()).ToArray();

            Assert.All(samples, v => Assert.Equal(1, v.Length, 12));
            var sum = samples.Aggregate(new Vector3(0, 0, 0), (a, v) => a + v);
            Assert.True((sum * (1.0 / samples.Length)).Length < 0.1);
        }

        [Fact]
        public void RaysStartOnADiscSetBackAlongTheirDirection()
        {
            var center = new Vector3(1, -2, 3);
            double radius = 2.5;
            var generator = new RayGenerator(center, radius, 13);

            for (int i = 0; i < 200; i++)
            {
                var ray = generator.Next();
                var offset = ray.Origin - center + 2.1 * radius * ray.Direction;
                Assert.Equal(1, ray.Direction.Length, 12);
                Assert.Equal(0, offset * ray.Direction, 9);
                Assert.True(offset.Length <= radius + 1e-9);
            }
        }

        [Fact]
        public void SplineInterpolatesKnotsAndRejectsBadInput()
        {
            var x = new[] { 0.0, 0.5, 1.5, 2.0, 3.5 };
            var spline = new CubicSplineInterpolator(x, x.Select(Math.Sin));
            foreach (var knot in x) Assert.Equal(Math.Sin(knot), spline.Interpolate(knot), 12);
            Assert.Equal(Math.Sin(1.0), spline.Interpolate(1.0), 1);

            // A natural spline through points on a line is that line.
            var line = new CubicSplineInterpolator(x, x.Select(v => 2 * v - 1));
            Assert.Equal(2 * 2.7 - 1, line.Interpolate(2.7), 12);

            Assert.Throws<ArgumentException>(() => spline.Interpolate(3.6));
            Assert.Throws<ArgumentException>(() => new CubicSplineInterpolator(x, new[] { 1.0 }));
            Assert.Throws<ArgumentException>(() => new CubicSplineInterpolator(new[] { 0.0, 2, 1 }, new[] { 0.0, 1, 2 }));
            Assert.Throws<ArgumentNullException>(() => new CubicSplineInterpolator(x, null));
        }

        [Fact]
        public void CosineSimilarityIsTheCorrelationOfCenteredSeries()
        {
            var x = Uniform(17, 30);
            Assert.Equal(1, new CosineSimilarity().Similarity(x, x.Select(v => 3 * v + 2).ToArray()), 12);
            Assert.Equal(-1, new CosineSimilarity().Similarity(x, x.Select(v => 5 - v).ToArray()), 12);
        }
    }
}
