namespace s4vd
{
    /// <summary>
    /// A channel's delay, in ms; negative values are allowed.
    /// </summary>
    public class DelaySettings
    {
        public DelaySettings(double signedMS)
        {
            this.signedMS = signedMS;
        }

        public double signedMS { get; }
    }
}
