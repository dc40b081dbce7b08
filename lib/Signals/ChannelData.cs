namespace Signals
{
    /// <summary>
    /// A designed FIR filter: its taps and the sample rate they run at.
    /// </summary>
    public class ChannelData
    {
        public ChannelData(SampleRate sampleRate, double[] coefficients)
        {
            SampleRate = sampleRate;
            Coefficients = coefficients;
        }

        public SampleRate SampleRate { get; }

        public double[] Coefficients { get; }
    }
}
