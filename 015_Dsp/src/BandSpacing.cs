using System;

namespace s3
{
    /// <summary>
    /// Turns a frequency list into 015's band scale.
    /// </summary>
    public static class BandSpacing
    {
        /// <summary>
        /// The list is taken as log-spaced: its first frequency is band 0, and the bands per octave
        /// are its point count over its span in octaves, rounded (1 for a single point).
        /// </summary>
        public static SampledScale ToBandSpec(Signals.SignalContext frequencies)
        {
            int count = frequencies.Count;
            int bandsPerOctave = 1;
            if (count > 1)
            {
                double octaves = Math.Log(frequencies[count - 1] / frequencies[0], 2);
                bandsPerOctave = Math.Max(1, (int)Math.Round((count - 1) / octaves));
            }
            return new SampledScale(frequencies[0], bandsPerOctave, count);
        }

        /// <summary>
        /// The frequencies of a band scale's bands, band 0 first: the list that ToBandSpec turns back
        /// into the scale.
        /// </summary>
        public static Signals.SignalContext ToFrequencyArray(SampledScale scale)
        {
            double[] frequencies = new double[scale.BandCount];
            for (int band = 0; band < frequencies.Length; band++)
            {
                frequencies[band] = scale.FrequencyOfBand(band);
            }
            return new Signals.SignalContext(frequencies);
        }
    }
}
