/*
 * Static helpers that move SignalData between domains through FourierFacade and convert between
 * linear-bin spectra and log-scale responses. ReconstructWaveform interpolates a log-scale
 * response onto linear bins with splines. ComputeResponse and ComputeSpectrum go the other way,
 * turning linear bins into 24th-octave signals. Each method returns the Mode of the ConfigEntry it
 * sets.
 */
using System;
namespace s3
{
public class WaveformFactory
{
    public static ParseMode ConvertToSampled(ref SignalData signal, out ConfigEntry status)
    {
        // Only a frequency-domain signal is transformed; any other signal is left as it is, with
        // an empty status. If the transform fails, the signal is not replaced and the message
        // becomes the status.
        if (signal.Domain == SignalData.SignalDomain.Frequency)
        {
            SignalData converted = null;
            FourierFacade analyzer = new FourierFacade();
            string message = "";
            if (signal.ForwardTransform(analyzer, out converted, ref message) != 0)
            {
                status = ConfigEntry.FromMessage(message);
                return status.Mode;
            }
            signal = converted;
        }
        status = ConfigEntry.Empty();
        return status.Mode;
    }
    public static ParseMode ConvertToSpectral(ref SignalData signal, out ConfigEntry status)
    {
        if (signal.Domain == SignalData.SignalDomain.Time)
        {
            SignalData converted = null;
            FourierFacade analyzer = new FourierFacade();
            string message = "";
            if (signal.InverseTransform(analyzer, out converted, ref message) != 0)
            {
                status = ConfigEntry.FromMessage(message);
                return status.Mode;
            }
            signal = converted;
        }
        status = ConfigEntry.Empty();
        return status.Mode;
    }
    public static ParseMode ReconstructWaveform(ShortSignal response, bool convert, int sampleCount, double sampleRate,
        out SignalData waveform, out ConfigEntry status)
    {
        // The bin count follows the same rule as the native transforms: 1024 samples give 513
        // bins, and 1023 give 512.
        bool isEven = (sampleCount % 2 == 0);

        int binCount = 0;
        if (isEven)
        {
            binCount = sampleCount / 2 + 1;
        }
        else
        {
            binCount = (sampleCount + 1) / 2;
        }

        SampledScale scale;
        double[] magnitudes;
        double[] phases;
        double delay;
        response.ExtractCartesian(out scale, out magnitudes, out phases, out delay);
        double[] frequencies = new double[scale.BandCount];
        for (int i = 0; i < scale.BandCount; i++)
        {
            frequencies[i] = scale.FrequencyOfBand(i);
        }

        // The end slopes are differences over the first and last pair of bands, so the response
        // needs at least two bands.
        double startSlope = (magnitudes[1] - magnitudes[0]) / (scale.FrequencyOfBand(1) - scale.FrequencyOfBand(0));
        double endSlope = (magnitudes[scale.BandCount - 1] - magnitudes[scale.BandCount - 2]) /
            (scale.FrequencyOfBand(scale.BandCount - 1) - scale.FrequencyOfBand(scale.BandCount - 2));

        CubicSpline spline = new CubicSpline(scale.BandCount, ref frequencies, ref magnitudes, startSlope, endSlope, -200, 200);

        double[] binMagnitudes = new double[binCount];
        // Bins are evaluated from 0 Hz in steps of sampleRate/sampleCount. For 48000 Hz and 1024
        // samples that is 46.875 Hz, so bin 512 lands on 24000 Hz.
        spline.EvaluateGrid(ref binMagnitudes, 0, sampleRate / sampleCount, binCount);

        // Phases are unwrapped before fitting, so the spline does not follow 2π jumps between
        // bands.
        VectorMath.UnwrapPhase(phases);
        startSlope = (phases[1] - phases[0]) / (scale.FrequencyOfBand(1) - scale.FrequencyOfBand(0));
        endSlope = (phases[scale.BandCount - 1] - phases[scale.BandCount - 2]) /
            (scale.FrequencyOfBand(scale.BandCount - 1) - scale.FrequencyOfBand(scale.BandCount - 2));

        spline = new CubicSpline(scale.BandCount, ref frequencies, ref phases, startSlope, endSlope, -200, 200);

        double[] binPhases = new double[binCount];
        spline.EvaluateGrid(ref binPhases, 0, sampleRate / sampleCount, binCount);

        double[] real = new double[binCount];
        double[] imaginary = new double[binCount];
        Complex value = new Complex();
        for (int j = 0; j < binCount; j++)
        {
            // The cast on the next line requires response to be a FrequencyResponse2 at run time;
            // otherwise it throws InvalidCastException.
            double frequency = j * sampleRate / sampleCount;
            // A linear-phase term, the response's delay times 2πf, is removed before
            // wrapping to ±π.
            double phase = MathUtil.Wrap(binPhases[j] - (((FrequencyResponse2)response).Delay * frequency * 2 * Math.PI), Math.PI);

            value.SetPolar(binMagnitudes[j], MathUtil.Wrap(phase, Math.PI));
            real[j] = value.Real;
            imaginary[j] = value.Imaginary;
        }

        // isEven is kept because the bin count alone does not fix the sample count: 513 bins fit
        // 1024 samples when even and 1025 when odd.
        waveform = new SignalData(SignalData.SignalDomain.Time, true, real, imaginary, isEven, sampleRate);
        // Only a Lenient mode from the conversion returns its status. Any other mode is replaced
        // by an empty status.
        if (convert && ConvertToSpectral(ref waveform, out status) == ParseMode.Lenient)
        {
            return status.Mode;
        }
        status = ConfigEntry.Empty();
        return status.Mode;
    }
    public static ParseMode ComputeResponse(SignalData signal, double gain, double delay,
        out ShortSignal response, out ConfigEntry status)
    {
        response = new ShortSignal(LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave));
        if (WaveformFactory.ConvertToSampled(ref signal, out status) == ParseMode.Lenient)
        {
            return status.Mode;
        }
        double[] magnitudes, phases;
        signal.ToPolar(out magnitudes, out phases);
        int count = magnitudes.Length;
        // Bins run from 0 to half the sample rate, so the step divides by count-1. For 48000 Hz
        // and 513 bins, the step is 46.875 Hz.
        double frequencyStep = signal.SampleRateHz / 2.0 / (count - 1);
        VectorMath.ScaleVector(magnitudes, gain);

        for (int i = 0; i < phases.Length; i++)
        {
            // Adds the linear phase 2π·f·delay, the opposite sign of the removal in
            // ReconstructWaveform, then wraps the result to ±π.
            phases[i] = MathUtil.Wrap(phases[i] + (i * frequencyStep) * 2 * Math.PI * delay,
                Math.PI);
        }
        response.Reconstruct(magnitudes, phases, frequencyStep, true, LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave));
        status = ConfigEntry.Empty();
        return status.Mode;
    }
    public static ParseMode ComputeSpectrum(SignalData signal, out FloatSignal spectrum, out ConfigEntry status)
    {
        spectrum = new FloatSignal(LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave));
        if (ConvertToSampled(ref signal, out status) == ParseMode.Lenient)
        {
            return status.Mode;
        }
        double[] magnitudes, phases;
        signal.ToPolar(out magnitudes, out phases);
        int count = magnitudes.Length;
        double frequencyStep = signal.SampleRateHz / 2.0 / (count - 1);

        // Unlike ComputeResponse, there is no gain or delay, and Reconstruct gets false instead of
        // true.
        spectrum.Reconstruct(magnitudes, phases, frequencyStep, false, LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave));
        status = ConfigEntry.Empty();
        return status.Mode;
    }
}
}
