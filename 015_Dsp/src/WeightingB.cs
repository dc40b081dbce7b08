/*
 * Converts seven octave band levels in dB into factors between 0 and 1 like WeightingA. The
 * masking level comes from a table in 10 dB steps of the lower band's level rather than from a
 * formula. The lowest band gets only the threshold term. ComputeWeightingCurve uses it for CurveB,
 * and AcousticMath's spectrum scoring reaches it through that method.
 */
using System;

namespace s3
{
    /// <summary>
    /// Converts octave band levels into factors from an absolute threshold and stepped masking by the next lower band.
    /// </summary>
    public class WeightingB
    {
        private static readonly double[] thresholds = new double[]{46d, 27d, 12d, 6.5d, 7.5d, 8d, 12d};

        /// <summary>
        /// Linear masking levels for lower-band levels from 46 dB upward in 10 dB steps; the last
        /// entry covers 96 dB and above.
        /// </summary>
        private static readonly double[] maskingFactors = new double[]{0.0001d, 0.000316d, 0.003162d, 0.01d, 0.031622d, 0.1d};

        public double[] ApplyWeighting(double[] levels)
        {
            double[] factors = new double[7];
            for (int band = 0; band < factors.Length; band++)
            {
                double threshold = System.Math.Pow(10d, (thresholds[band] - levels[band]) / 10d);
                double masking = 0d;

                if (band > 0)
                {
                    // A lower band under 46 dB adds no masking at all.
                    if (levels[band - 1] < 46d)
                    {
                        masking = 0d;
                    }
                    else if (levels[band - 1] < 56d)
                    {
                        masking = maskingFactors[0];
                    }
                    else if (levels[band - 1] < 66d)
                    {
                        masking = maskingFactors[1];
                    }
                    else if (levels[band - 1] < 76d)
                    {
                        masking = maskingFactors[2];
                    }
                    else if (levels[band - 1] < 86d)
                    {
                        masking = maskingFactors[3];
                    }
                    else if (levels[band - 1] < 96d)
                    {
                        masking = maskingFactors[4];
                    }
                    else if (levels[band - 1] >= 96d)
                    {
                        masking = maskingFactors[5];
                    }
                    // Example: a lower band at 70 dB picks 0.003162, and this band at 60 dB
                    // multiplies it by 10 to about 0.0316. With the 27 dB threshold the factor is
                    // 1 / (1 + 0.0005 + 0.0316) ≈ 0.969.
                    masking *= System.Math.Pow(10d, (levels[band - 1] - levels[band]) / 10d);
                }
                // A level at its threshold with no masking gives exactly 0.5.
                factors[band] = 1d / (1d + threshold + masking);
            }
            return factors;
        }
    }
}
