using System;
using Equalizer.Model;

namespace Licensing
{
    /// <summary>
    /// The global filter bank in the plain form a project also keeps ("SoundSourcesManager.GlobalFilter"): its
    /// response as magnitude (dB) and phase (radians) samples at the band centres of the default third-octave
    /// scale; read back, those magnitudes set the bank as a graphic EQ.
    /// </summary>
    internal static class FilterBankSpec
    {
        /// <summary>
        /// The Q of a peak filter one third of an octave wide: sqrt(2^(1/3)) / (2^(1/3) - 1), about 4.32.
        /// </summary>
        private static readonly double ThirdOctaveQ = Math.Sqrt(Math.Pow(2.0, 1.0 / 3.0)) / (Math.Pow(2.0, 1.0 / 3.0) - 1.0);

        public static s3.FilterSpec GetFilter(this FilterBank bank)
        {
            bank.ToTransferFunction().Get(out s3.SampledScale axis, out double[] magnitudes, out double[] phases, out double delay);
            var format = new s3.Waveform.SampleFormat(s3.Waveform.SampleType.Double);
            var filter = new s3.FilterSpec(s3.FilterSpec.PhaseMode.None, format, format, magnitudes.Length);
            filter.First.SetSamples(magnitudes);
            filter.Second.SetSamples(phases);
            return filter;
        }

        /// <summary>
        /// The bank's filters give way to one peak filter for each band of the default scale that the given filter
        /// raises or lowers: at the band's centre, a third of an octave wide, with the filter's level there. A filter
        /// of no samples leaves the bank without filters.
        /// </summary>
        public static void SetFilter(this FilterBank bank, s3.FilterSpec filter)
        {
            double[] frequencies = s3.LogScaleFactory.CreateDefault().GetCenterFrequencies();
            bank.Filters.Clear();
            for (int band = 0; band < Math.Min(filter.First.Length, frequencies.Length); band++)
            {
                double gain = filter.First.GetValue(band);
                if (gain != 0)
                {
                    bank.Filters.Add(new PeakSymFilter { Frequency = frequencies[band], Gain = gain, QFactor = ThirdOctaveQ });
                }
            }
        }
    }
}
