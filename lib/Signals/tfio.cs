namespace Signals
{
    /// <summary>
    /// A gain in dB.
    /// </summary>
    public class tfio
    {
        public tfio(double decibels)
        {
            vrgd = decibels;
        }

        /// <summary>
        /// The gain in dB.
        /// </summary>
        public double vrgd { get; }
    }
}
