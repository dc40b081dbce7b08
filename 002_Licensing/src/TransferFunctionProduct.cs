/*
 * Resamples a filtered spectrum's gain values from its own frequency bands onto the template's
 * bands with SpectrumInterpolator. It returns a new spectrum built on the template and does no
 * multiplication of its own.
 */
using s3;

namespace Licensing
{
    internal class TransferFunctionProduct : IFormulaEvaluator
    {
        public s4si.FilteredSpectrum Multiply(s4si.FilteredSpectrum spectrum, s4si.SignalContext template)
        {
            var sourceBands = BandSpacing.ToBandSpec(spectrum.Frequencies);
            var targetBands = BandSpacing.ToBandSpec(template);

            var interpolator = new SpectrumInterpolator(sourceBands);
            var values = new double[spectrum.Length];
            for (int i = 0; i < spectrum.Length; i++)
            {
                values[i] = spectrum[i].Value;
            }

            // The source values must be set before Resample, which works from them.
            interpolator.SetValues(sourceBands, values);

            // Resample returns a new interpolator on the target bands, so the variable is
            // reassigned and the source one is dropped.
            interpolator = interpolator.Resample(targetBands);

            var result = new s4si.FilteredSpectrum(template);
            interpolator.GetValues(
                out _,
                out double[] resultValues);

            // The loop runs over result.Length, so the resampled values must have at least one
            // entry per template band.
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = new s4si.GainValue(resultValues[i]);
            }

            return result;
        }
    }
}
