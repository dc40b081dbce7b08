using Signals;

namespace s4vd
{
    /// <summary>
    /// The tap counts a FIR block takes at one sample rate (the service also sends the range of its tap values, which nothing reads).
    /// </summary>
    public class FirLimitsDescriptor
    {
        public FirLimitsDescriptor(SampleRate sampleRate, int minimumTaps, int maximumTaps, double minimumTapValue, double maximumTapValue)
        {
            SampleRate = sampleRate;
            MinimumTaps = minimumTaps;
            MaximumTaps = maximumTaps;
        }

        public SampleRate SampleRate { get; }

        public int MinimumTaps { get; }

        public int MaximumTaps { get; }
    }
}
