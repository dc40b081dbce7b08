using System.Collections.Generic;
using Signals;

namespace s4vd
{
    /// <summary>
    /// The blocks a DSP's channels offer at its sample rates.
    /// </summary>
    public class ChannelDescriptor
    {
        public ChannelDescriptor(int family, ChannelBlockAvailability availability, List<SampleRate> sampleRates, int defaultFamily, List<FirDescriptor> firs, List<IirDescriptor> iirs, List<DelayDescriptor> delays)
        {
            SampleRates = sampleRates;
            Firs = firs;
            Delays = delays;
        }

        public List<SampleRate> SampleRates { get; }

        public List<FirDescriptor> Firs { get; }

        public List<DelayDescriptor> Delays { get; }
    }
}
