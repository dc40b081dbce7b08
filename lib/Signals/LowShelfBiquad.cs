using s3;
using s4lo;

namespace Signals
{
    /// <summary>
    /// The low-shelf filter (031's LowShelfFilter).
    /// </summary>
    public class LowShelfBiquad : BiquadFilter
    {
        internal const string Name = "BRASATRA.SignalProc.LowShelfFilter";

        public LowShelfBiquad() : base(FilterType.LowShelf)
        {
        }

        public override string SerializationName => Name;

        internal static IPersistable Create() => new LowShelfBiquad();
    }
}
