namespace s4gveq
{
    /// <summary>
    /// The range a new filter panel shows: the frequencies and gains the virtual EQ's filters take.
    /// </summary>
    public class FilterDefaults
    {
        public double MinFrequency { get; } = 22;

        public double MaxFrequency { get; } = 22400;

        public double MinGain { get; } = -30;

        public double MaxGain { get; } = 30;
    }
}
