using System;
using System.Numerics;

namespace Signals
{
    /// <summary>
    /// Reads a spectrum between its frequencies: magnitude and unwrapped phase are interpolated
    /// linearly between the two neighbouring points; outside the grid the end point holds.
    /// </summary>
    public class LinearSpectrumInterpolator
    {
        private readonly Spectrum spectrum;

        public LinearSpectrumInterpolator(Spectrum spectrum)
        {
            this.spectrum = spectrum;
        }

        public Complex ComplexAt(double frequency)
        {
            var point = PhasorAt(frequency);
            return Complex.FromPolarCoordinates(point.Magnitude.Value, point.Phase.Radians);
        }

        public Phasor PhasorAt(double frequency)
        {
            var context = spectrum.Context;
            var upper = 0;
            while (upper < context.Count && context[upper] < frequency)
            {
                upper++;
            }
            if (upper == 0 || upper == context.Count)
            {
                return spectrum[Math.Min(upper, context.Count - 1)];
            }
            var low = spectrum[upper - 1];
            var high = spectrum[upper];
            var t = (frequency - context[upper - 1]) / (context[upper] - context[upper - 1]);
            return new Phasor(new GainValue(low.Magnitude.Value + t * (high.Magnitude.Value - low.Magnitude.Value)),
                new Phase(low.Phase.Radians + t * (high.Phase.Radians - low.Phase.Radians)));
        }
    }
}
