/*
 * Each factor is 1 over one plus a threshold term and a masking term, all in linear power, so it
 * lies between 0 and 1 for finite levels. The lowest band has no band below it and gets only the
 * threshold term. ComputeWeightingCurve uses one shared instance for both A curves.
 */
using System;

namespace s3
{
    /// <summary>
    /// Converts octave band levels into factors from an absolute threshold and masking by the next lower band.
    /// </summary>
    public class WeightingA
    {
        /// <summary>
        /// Band thresholds in dB; a level equal to its threshold adds 1 to the denominator and,
        /// without masking, halves the factor.
        /// </summary>
        private static readonly double[] thresholds = new double[]{46d, 27d, 12d, 6.5d, 7.5d, 8d, 12d};

        public double[] ApplyWeighting(double[] levels)
        {
            double[] factors = new double[7];
            for (int band = 0; band < factors.Length; band++)
            {
                double threshold = System.Math.Pow(10d, (thresholds[band] - levels[band]) / 10d);
                double masking = 0d;
                double maskingLevel = 0d;

                if (band > 0)
                {
                    // The masking level in dB follows the lower band's level in pieces that meet
                    // at 63 dB (-33.5) and at 67 dB (-26.3). It reaches -9.8 just below 100 dB and
                    // is -10 from 100 dB on.
                    if (levels[band - 1] < 63d)
                    {
                        maskingLevel = 0.5d * levels[band - 1] - 65d;
                    }
                    else if (levels[band - 1] < 67d)
                    {
                        maskingLevel = 1.8d * levels[band - 1] - 146.9d;
                    }
                    else if (levels[band - 1] < 100d)
                    {
                        maskingLevel = 0.5d * levels[band - 1] - 59.8;
                    }
                    else if (levels[band - 1] >= 100d)
                    {
                        maskingLevel = -10d;
                    }
                    masking = System.Math.Pow(10d, maskingLevel / 10d);
                    // Example: the band below at 70 dB and this band at 60 dB give 10^(-24.8/10) ·
                    // 10 ≈ 0.0331. With the 27 dB threshold the factor is 1 / (1 + 0.0005 +
                    // 0.0331) ≈ 0.968.
                    masking *= System.Math.Pow(10d, (levels[band - 1] - levels[band]) / 10d);
                }

                factors[band] = 1d / (1d + threshold + masking);
            }
            return factors;
        }
    }
}
