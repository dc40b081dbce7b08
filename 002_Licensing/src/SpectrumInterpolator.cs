using System;
using s3;

namespace Licensing
{
    /// <summary>
    /// Real band values on an octave band scale, resampled onto another scale by linear
    /// interpolation over the band position (log frequency); beyond the ends the end values hold.
    /// </summary>
    internal class SpectrumInterpolator
    {
        private SampledScale scale;
        private double[] values;

        public SpectrumInterpolator(SampledScale scale)
        {
            this.scale = scale;
            values = new double[scale.BandCount];
        }

        public void SetValues(SampledScale scale, double[] values)
        {
            this.scale = scale;
            this.values = (double[])values.Clone();
        }

        public void GetValues(out SampledScale scale, out double[] values)
        {
            scale = this.scale;
            values = (double[])this.values.Clone();
        }

        public SpectrumInterpolator Resample(SampledScale target)
        {
            var result = new SpectrumInterpolator(target);
            for (int band = 0; band < target.BandCount; band++)
            {
                double position = target.ConvertTo(band, scale);
                position = Math.Max(0.0, Math.Min(values.Length - 1, position));
                int lower = (int)Math.Floor(position);
                int upper = Math.Min(lower + 1, values.Length - 1);
                double weight = position - lower;
                result.values[band] = values[lower] * (1.0 - weight) + values[upper] * weight;
            }
            return result;
        }
    }
}
