namespace eaba
{
    /// <summary>
    /// One band of an input's equalizer (FilterSettings): its gain in dB and its delay.
    /// </summary>
    public class FilterBand
    {
        public double Gain { get; set; }

        public double Delay { get; set; }
    }
}
