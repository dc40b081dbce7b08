using System;

namespace s3
{
    /// <summary>
    /// FIR design on 015's spectra: a spectrum on a band scale is sampled onto the FIR's linear FFT
    /// grid (taps/2 + 1 bins from 0 Hz to half the sample rate, each bin taking its nearest band)
    /// and the inverse FFT of that grid gives the taps.
    /// </summary>
    public static class FirDesignTools
    {
        /// <summary>
        /// The spectrum is read as real and imaginary parts (ExtractCartesian of a PhaseMode.Shift
        /// spectrum). Unless removeDelay is set, the spectrum's separated Delay goes back in as
        /// linear phase. The grid is a SignalData marked SignalDomain.Time, the mark 015 gives a
        /// spectrum (ForwardTransform's output, InverseTransform's input), with its log flag set
        /// for an even tap count, which InverseTransform takes as the output length's parity.
        /// timeFunction is the grid's impulse response.
        /// </summary>
        public static DesignResult CreateFir(FrequencyResponse2 spectrum, bool removeDelay, int taps, double sampleRate,
            out SignalData transferFunction, out SignalData timeFunction)
        {
            transferFunction = null;
            timeFunction = null;
            if (taps < 2 || sampleRate <= 0.0)
            {
                return DesignResult.Failed;
            }

            spectrum.ExtractCartesian(out SampledScale scale, out double[] first, out double[] second, out double delay);
            double[] re = new double[taps / 2 + 1];
            double[] im = new double[taps / 2 + 1];
            for (int k = 0; k < re.Length; k++)
            {
                double frequency = k * sampleRate / taps;
                int band = k == 0 ? 0 : scale.IndexOfFrequency(frequency);
                double angle = removeDelay ? 0.0 : -2.0 * Math.PI * frequency * delay;
                re[k] = first[band] * Math.Cos(angle) - second[band] * Math.Sin(angle);
                im[k] = first[band] * Math.Sin(angle) + second[band] * Math.Cos(angle);
            }

            transferFunction = new SignalData(SignalData.SignalDomain.Time, false, re, im, taps % 2 == 0, sampleRate);
            SignalData impulse = transferFunction;
            if (ConvertToImpulseResponse(ref impulse, out timeFunction) == DesignResult.Failed)
            {
                transferFunction = null;
                return DesignResult.Failed;
            }
            return DesignResult.Succeeded;
        }

        /// <summary>
        /// Replaces the spectrum by its impulse response (the inverse FFT); timeFunction is the same
        /// response.
        /// </summary>
        public static DesignResult ConvertToImpulseResponse(ref SignalData transferFunction, out SignalData timeFunction)
        {
            string error = "";
            if (transferFunction.InverseTransform(new FourierFacade(), out timeFunction, ref error) != 0)
            {
                return DesignResult.Failed;
            }
            transferFunction = timeFunction;
            return DesignResult.Succeeded;
        }
    }
}
