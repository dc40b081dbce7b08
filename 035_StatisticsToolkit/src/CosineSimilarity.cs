/*
 * Computes the cosine of the angle between two mean-centred vectors, which is their Pearson
 * correlation; a lazy element-wise product feeds the numerator and both norms.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Statistics.Toolkit
{
    public class CosineSimilarity
    {
        public double Similarity(double[] x, double[] y)
        {
            double sumX = x.Sum();
            double sumY = y.Sum();
            double meanX = sumX / x.Length;
            double meanY = sumY / x.Length;

            double[] centeredX = x.Select(value => value - meanX).ToArray();
            double[] centeredY = y.Select(value => value - meanY).ToArray();

            double normX = Math.Sqrt(DataProduct(centeredX, centeredX).Sum());
            double normY = Math.Sqrt(DataProduct(centeredY, centeredY).Sum());

            // A constant input has a zero norm, so the result is NaN; otherwise it lies in [-1,
            // 1].
            return DataProduct(centeredX, centeredY).Sum() / (normX * normY);
        }

        /// <summary>
        /// Runs over the first array's length, so the second must be at least as long or indexing
        /// throws.
        /// </summary>
        private IEnumerable<double> DataProduct(double[] first, double[] second)
        {
            for (var i = 0; i < first.Length; i++)
            {
                yield return first[i] * second[i];
            }
        }
    }
}
