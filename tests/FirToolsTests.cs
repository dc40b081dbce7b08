using System;
using s3;
using Xunit;

namespace Tests
{
    public class FirToolsTests
    {
        [Fact]
        public void DesignedTapsReproduceTheTargetAtEachBin()
        {
            var scale = new SampledScale(20.0, 3, 31);
            double[] re = new double[31], im = new double[31];
            for (int i = 0; i < re.Length; i++)
            {
                re[i] = 1.0 + 0.1 * i;
                im[i] = 0.05 * i;
            }
            var target = new SignalTransform(FilterSpec.PhaseMode.Shift, new Waveform.SampleFormat(Waveform.SampleType.Double),
                new Waveform.SampleFormat(Waveform.SampleType.Double), scale);
            target.AssignCartesian(scale, (double[])re.Clone(), (double[])im.Clone(), 0.0);

            const int taps = 64;
            const double rate = 48000.0;
            Assert.Equal(DesignResult.Succeeded, FirDesignTools.CreateFir(target, false, taps, rate, out SignalData tf, out SignalData _));
            Assert.Equal(DesignResult.Succeeded, FirDesignTools.ConvertToImpulseResponse(ref tf, out SignalData _));
            tf.Extract(out double[] h, out double[] _, out bool _);
            Assert.Equal(taps, h.Length);

            // Bins 1 .. taps/2 - 1 (DC and Nyquist of a real FIR can hold no imaginary part).
            for (int k = 1; k < taps / 2; k++)
            {
                double dftRe = 0, dftIm = 0;
                for (int n = 0; n < taps; n++)
                {
                    dftRe += h[n] * Math.Cos(2 * Math.PI * k * n / taps);
                    dftIm -= h[n] * Math.Sin(2 * Math.PI * k * n / taps);
                }
                int band = scale.IndexOfFrequency(k * rate / taps);
                Assert.Equal(re[band], dftRe, 6);
                Assert.Equal(im[band], dftIm, 6);
            }
        }

        [Fact]
        public void BandSpecSpansTheFrequencyList()
        {
            var scale = BandSpacing.ToBandSpec(new Signals.SignalContext(new[] { 125.0, 250.0, 500.0, 1000.0, 2000.0 }));
            Assert.Equal(new[] { 125.0, 250.0, 500.0, 1000.0, 2000.0 }, scale.GetCenterFrequencies(), new Tolerance());
        }

        private class Tolerance : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-9 * Math.Abs(a);
            public int GetHashCode(double value) => 0;
        }
    }
}
