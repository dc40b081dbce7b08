namespace Signals
{
    /// <summary>
    /// A FIR filter as a DSP block holds it: its sample rate and its number of taps (050's FirFilter).
    /// </summary>
    public class tfic
    {
        public tfic(SampleRate sampleRate, int tapCount)
        {
            SampleRate = sampleRate;
            TapCount = tapCount;
        }

        public SampleRate SampleRate { get; }

        public int TapCount { get; }

        /// <summary>
        /// The same filter with another number of taps.
        /// </summary>
        public tfic qhmf(int tapCount)
        {
            return new tfic(SampleRate, tapCount);
        }
    }
}
