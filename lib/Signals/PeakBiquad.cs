using s3;
using s4lo;

namespace Signals
{
    /// <summary>
    /// The peak filter of symmetric cut and boost, with its Q (031's PeakSymFilter).
    /// </summary>
    public class PeakBiquad : BiquadFilter
    {
        internal const string Name = "BRASATRA.SignalProc.PeakSymFilter";

        public PeakBiquad() : base(FilterType.PeakSymmetric)
        {
        }

        public override string SerializationName => Name;

        /// <summary>
        /// The Q.
        /// </summary>
        public double Q
        {
            get { return q; }
            set { q = value; }
        }

        internal static IPersistable Create() => new PeakBiquad();
    }
}
