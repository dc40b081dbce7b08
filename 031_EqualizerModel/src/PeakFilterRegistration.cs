using s4lo;
using Signals;

namespace Equalizer.Model
{
    /// <summary>
    /// Registers the peak filter that a band stores under "_filter", so that loading can create it.
    /// </summary>
    internal static class PeakFilterRegistration
    {
        internal static void Register()
        {
            ColorServices.Register(PeakBiquad.Name, SignalTypes.Version, PeakBiquad.Create);
        }
    }
}
