/*
 * Finds the largest bin magnitude across all the given transfer functions and returns its
 * reciprocal, so that multiplying by the factor brings the overall peak to 1. Example: peaks of
 * 0.5 and 2 give a factor of 0.5.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    internal static class Normalizer
    {
        public static double GetNormalizationFactor(IEnumerable<s4si.TransferFunction> transferFunctions)
        {
            Validate(transferFunctions);

            double d = 0.0;

            foreach (var transferFunction in transferFunctions)
            {
                double c = GetMaximumMagnitude(transferFunction);

                if (c > d)
                {
                    d = c;
                }
            }

            // This is reached only when every bin in every function has magnitude 0, or when every
            // function has length 0.
            if (d == 0)
            {
                throw new ArgumentException("Input transfer functions must not have zero values only. The normalization factor would be infinity.");
            }

            return (1 / d);
        }

        private static void Validate(IEnumerable<s4si.TransferFunction> transferFunctions)
        {
            if (transferFunctions == null)
            {
                throw new ArgumentNullException("Set of transfer functions must not be null.");
            }

            // Count() enumerates the sequence once here, and the foreach in GetNormalizationFactor
            // enumerates it again.
            if (transferFunctions.Count() == 0)
            {
                throw new Exception("Set of transfer functions must not be empty.");
            }
        }

        private static double GetMaximumMagnitude(s4si.TransferFunction transferFunction)
        {
            // Starting at 0 is valid because magnitudes are never negative; an empty transfer
            // function yields 0.
            double d = 0;

            for (int i = 0; i < transferFunction.Length; i++)
            {
                double c = transferFunction[i].Magnitude;

                if (c > d)
                {
                    d = c;
                }
            }

            return d;
        }
    }
}
