/*
 * Registers every filter type once per process run. A static flag makes later calls return at
 * once.
 */
using s4gvg;
using s4lo;
using System.Runtime.CompilerServices;

namespace Equalizer.Model
{
    public static class FilterModelInitializer
    {
        private static bool initialized;

        public static void Initialize()
        {
            if (initialized)
            {
                return;
            }
            PeakFilterRegistration.Register();
            LowShelfFilterRegistration.Register();
            HighShelfFilterRegistration.Register();
            HighShelfFilter.Register();
            LowShelfFilter.RegisterType();
            PeakSymFilter.RegisterType();
            FilterBank.RegisterType();
            // The flag is set only after every registration has returned, so if one throws, the
            // next call runs them all again.
            initialized = true;
        }
    }
}
