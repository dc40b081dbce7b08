namespace eaba
{
    /// <summary>
    /// The spectrum of the input signal the calculation feeds the sources with, chosen in the
    /// options (program material, music, or the AES2 test signal). The scene builds one for its
    /// chosen type and drops it when the type changes.
    /// </summary>
    public class SpectrumContext
    {
        public enum InputSignalType
        {
            Program,
            Music,
            Aes2,
        }

        public SpectrumContext(InputSignalType signalType)
        {
            SignalType = signalType;
        }

        public InputSignalType SignalType { get; }

        /// <summary>
        /// A context for a given input spectrum (band levels in dB), as a sound source's response query hands it on.
        /// </summary>
        public SpectrumContext(s3.AdditivePeakFilter spectrum)
        {
            Spectrum = spectrum;
        }

        public s3.AdditivePeakFilter Spectrum { get; }

        /// <summary>
        /// The input signal's band levels in dB on the given scale: the given spectrum resampled to it; a context
        /// chosen by signal type carries no spectrum of its own, and gives the same level, 0 dB, in every band (equal
        /// energy per band, as pink noise has on a constant-percentage band scale).
        /// </summary>
        public s3.AdditivePeakFilter Evaluate(s3.SampledScale scale)
        {
            return Spectrum != null ? Spectrum.Resample(scale) : new s3.AdditivePeakFilter(scale);
        }
    }
}
