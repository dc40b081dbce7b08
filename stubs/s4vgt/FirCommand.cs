// Part of the stand-in DSP driver (see DspDriverStandIn): one SetFir call it received.
using System.Collections.Generic;

namespace s4vgt
{
    public class FirCommand
    {
        public string Source { get; set; }

        public int Channel { get; set; }

        public double SampleRate { get; set; }

        public IList<double> Taps { get; set; }

        public bool Bypass { get; set; }
    }
}
