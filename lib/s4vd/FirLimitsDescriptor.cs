using Signals;

namespace s4vd
{
    /// <summary>
    /// The tap counts a FIR block takes at one sample rate, and the range of its tap values.
    /// </summary>
    public class FirLimitsDescriptor
    {
        public FirLimitsDescriptor(SampleRate sampleRate, int minimumTaps, int maximumTaps, double minimumTapValue, double maximumTapValue)
        {
            SampleRate = sampleRate;
            MinimumTaps = minimumTaps;
            MaximumTaps = maximumTaps;
            MaximumTapValue = maximumTapValue;
        }

        public SampleRate SampleRate { get; }

        public int MinimumTaps { get; }

        public int MaximumTaps { get; }

        public double MaximumTapValue { get; }
    }
}
