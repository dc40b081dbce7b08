namespace Equalizer.Model
{
    /// <summary>
    /// What a filter panel shows (its frequency and gain range), handed from a panel to the one
    /// that replaces it.
    /// </summary>
    public class FilterContext
    {
        public FilterContext(double minFrequency, double maxFrequency, double minGain, double maxGain)
        {
            MinFrequency = minFrequency;
            MaxFrequency = maxFrequency;
            MinGain = minGain;
            MaxGain = maxGain;
        }

        public double MinFrequency { get; }

        public double MaxFrequency { get; }

        public double MinGain { get; }

        public double MaxGain { get; }
    }
}
