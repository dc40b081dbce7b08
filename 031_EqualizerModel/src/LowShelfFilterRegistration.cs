using s4lo;
using Signals;

namespace Equalizer.Model
{
    /// <summary>
    /// Registers the low-shelf filter that a band stores under "_filter", so that loading can create it.
    /// </summary>
    internal static class LowShelfFilterRegistration
    {
        internal static void Register()
        {
            ColorServices.Register(LowShelfBiquad.Name, SignalTypes.Version, LowShelfBiquad.Create);
        }
    }
}
