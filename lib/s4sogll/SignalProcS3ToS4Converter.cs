using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Numerics;

namespace s4sogll
{
    /// <summary>
    /// Turns a frequency response of the S3 signal library into a transfer function over the band centres of its
    /// scale: magnitude and phase per band, the response's delay as a linear phase.
    /// </summary>
    [Export]
    public class SignalProcS3ToS4Converter
    {
        public s4si.TransferFunction Convert(s3.ShortSignal signal)
        {
            signal.ExtractPolar(out s3.SampledScale scale, out double[] magnitudes, out double[] phases, out double delay);
            double[] frequencies = scale.GetCenterFrequencies();
            return new s4si.TransferFunction(new s4si.SignalContext(frequencies),
                frequencies.Select((frequency, band) => Complex.FromPolarCoordinates(magnitudes[band], phases[band] - 2 * Math.PI * frequency * delay)));
        }
    }
}
