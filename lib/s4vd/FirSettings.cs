namespace s4vd
{
    /// <summary>
    /// A channel's FIR: its taps, and whether it is bypassed.
    /// </summary>
    public class FirSettings
    {
        public FirSettings(double[] taps, bool bypass)
        {
            Taps = taps;
            Bypass = bypass;
        }

        public double[] Taps { get; }

        public bool Bypass { get; }
    }
}
