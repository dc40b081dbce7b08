namespace Signals
{
    /// <summary>
    /// A gain in dB.
    /// </summary>
    public class DecibelGain
    {
        public DecibelGain(double decibels)
        {
            Decibels = decibels;
        }

        /// <summary>
        /// The gain in dB.
        /// </summary>
        public double Decibels { get; }
    }
}
