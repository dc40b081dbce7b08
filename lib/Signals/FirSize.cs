namespace Signals
{
    /// <summary>
    /// A FIR filter as a DSP block holds it: its sample rate and its number of taps (050's FirFilter).
    /// </summary>
    public class FirSize
    {
        public FirSize(SampleRate sampleRate, int tapCount)
        {
            SampleRate = sampleRate;
            TapCount = tapCount;
        }

        public SampleRate SampleRate { get; }

        public int TapCount { get; }

        /// <summary>
        /// The same filter with another number of taps.
        /// </summary>
        public FirSize WithTapCount(int tapCount)
        {
            return new FirSize(SampleRate, tapCount);
        }
    }
}
