using System.Collections.Generic;
using BRASATRA.VirtualDSP.Schema;

namespace s4vd
{
    /// <summary>
    /// A FIR block of a channel and the tap counts it takes at each sample rate.
    /// </summary>
    public class FirDescriptor
    {
        public FirDescriptor(string id, BlockAvailability availability, List<FirLimitsDescriptor> limits)
        {
            Id = id;
            Availability = availability;
            Limits = limits;
        }

        public string Id { get; }

        public BlockAvailability Availability { get; }

        public List<FirLimitsDescriptor> Limits { get; }
    }
}
