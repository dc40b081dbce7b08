using s4lo;
using Signals;

namespace Equalizer.Model
{
    /// <summary>
    /// Registers the high-shelf filter that a band stores under "_filter", so that loading can create it.
    /// </summary>
    internal static class HighShelfFilterRegistration
    {
        internal static void Register()
        {
            ColorServices.Register(HighShelfBiquad.Name, SignalTypes.Version, HighShelfBiquad.Create);
        }
    }
}
