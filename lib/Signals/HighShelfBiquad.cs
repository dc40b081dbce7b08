using s3;
using s4lo;

namespace Signals
{
    /// <summary>
    /// The high-shelf filter (031's HighShelfFilter).
    /// </summary>
    public class HighShelfBiquad : BiquadFilter
    {
        internal const string Name = "BRASATRA.SignalProc.HighShelfFilter";

        public HighShelfBiquad() : base(FilterType.HighShelf)
        {
        }

        public override string SerializationName => Name;

        internal static IPersistable Create() => new HighShelfBiquad();
    }
}
