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
    }
}
