/*
 * Turns a measured complex transfer function into scaled FIR filter coefficients. Design creates a
 * one-shot instance, and DesignFilter runs six steps in a fixed order. Each step reads the fields
 * the previous step wrote: spectrum feeds CreateFirFilter, transferFunction is rebuilt by
 * ApplyGain and replaced by ExtractImpulseResponse, and coefficients is filled there and then
 * shaped in place. The steps apply a low-pass weighting, build the FIR, apply the Attack gain,
 * convert to an impulse response, fade both ends, and finally multiply by Release.
 */
using s3;
using System;

namespace Licensing
{
    internal class FirDesigner
    {
        private readonly s4si.TransferFunction beamData;
        private readonly IEnvelopeParams parameters;
        private FrequencyResponse2 spectrum;
        private SignalData transferFunction;
        private double[] coefficients;
        /// <summary>
        /// Private, so every instance comes from Design and runs DesignFilter exactly once; the
        /// mutable fields are never reused across designs.
        /// </summary>
        private FirDesigner(s4si.TransferFunction beamData, IEnvelopeParams parameters)
        {
            this.beamData = beamData;
            this.parameters = parameters;
        }
        public static s4si.ChannelData Design(s4si.TransferFunction beamData, IEnvelopeParams parameters)
        {
            FirDesigner designer = new FirDesigner(beamData, parameters);

            return designer.DesignFilter();
        }

        /// <summary>
        /// The order cannot change: each step needs the field written by the one before it, and a
        /// reorder would read null or stale data.
        /// </summary>
        private s4si.ChannelData DesignFilter()
        {
            CreateBandLimitedSpectrum();
            CreateFirFilter();
            ApplyGain();
            ExtractImpulseResponse();
            ApplyFades();
            ApplyScale();

            return new s4si.ChannelData(parameters.Shape, coefficients);
        }

        private void CreateBandLimitedSpectrum()
        {
            var relativeComplexSpectrum = BandSpacing.ToBandSpec(beamData.Context);

            // The response is evaluated at the band centre frequencies, so its entries line up
            // index for index with the beam data bins.
            new FilterDesign(
                    FilterType.LowPass, FilterShape.Butterworth, 8, 1.0, 0.0, FilterAlignment.Minus3dB, 18000.0)
                .ComputeFilter(relativeComplexSpectrum.GetCenterFrequencies(), out s3.Complex[] lowPassResponse);

            spectrum = new SignalTransform(FilterSpec.PhaseMode.Shift, new Waveform.SampleFormat(Waveform.SampleType.Double),
                new Waveform.SampleFormat(Waveform.SampleType.Double), relativeComplexSpectrum);

            var re = new double[beamData.Length];
            var im = new double[beamData.Length];

            // Assumes the low-pass response has at least beamData.Length points, one per
            // measured frequency.
            for (int i = 0; i < beamData.Length; i++)
            {
                // Only the low-pass magnitude is used, so real and imaginary parts are scaled by
                // the same real factor and the beam data phase is kept.
                re[i] = beamData[i].Real * lowPassResponse[i].Magnitude;
                im[i] = beamData[i].Imaginary * lowPassResponse[i].Magnitude;
            }

            spectrum
                .AssignCartesian(
                    relativeComplexSpectrum,
                    re, im, 0.0);
        }

        private void CreateFirFilter()
        {
            transferFunction = null;

            // Any result other than Failed is accepted. The time-domain output is discarded; only
            // transferFunction is carried on to ApplyGain.
            if (FirDesignTools.CreateFir(
                    spectrum,
                    false,
                    parameters.Steps,
                    parameters.Shape.Hertz,
                    out transferFunction,
                    out SignalData timeFunction) == DesignResult.Failed)
            {
                throw new Exception("FIR Creation failed.");
            }
        }

        /// <summary>
        /// Scales every bin by Attack (the gain factor), so the filter's level changes by it at every frequency.
        /// </summary>
        private void ApplyGain()
        {
            transferFunction
                .Extract(
                    out var first,
                    out var second,
                    out bool option);

            // The second array is indexed up to first.Length, so it must be at least as long as
            // the first.
            for (int i = 0; i < first.Length; i++)
            {
                first[i] = first[i] * parameters.Attack;
                second[i] = second[i] * parameters.Attack;
            }

            // 015 marks a spectrum SignalDomain.Time (what InverseTransform takes).
            transferFunction
                .Assign(
                    SignalData.SignalDomain.Time,
                    true,
                    first,
                    second,
                    option,
                    parameters.Shape.Hertz);
        }

        private void ExtractImpulseResponse()
        {
            // transferFunction is passed by ref and comes back as the impulse response, which is
            // why Extract afterwards reads time samples.
            if (FirDesignTools.ConvertToImpulseResponse(ref transferFunction, out SignalData timeFunction) == DesignResult.Failed)
            {
                throw new Exception("Failed to convert TF to IR");
            }

            transferFunction
                .Extract(
                    out var first,
                    out var second,
                    out bool _);

            coefficients = new double[first.Length];

            // Swaps the two halves, rotating the response by half its length. Example: with 8
            // samples, coefficients 0–3 take first[4..7] and 4–7 take first[0..3]. With an odd
            // length such as 7, indices 0–5 are filled and the last stays 0.
            for (int i = 0; i < first.Length / 2; i++)
            {
                coefficients[i] = first[i + first.Length / 2];
                coefficients[i + first.Length / 2] = first[i];
            }
        }

        private void ApplyFades()
        {
            // Raised-cosine fade-in over the first 5% of taps. The factor 0.5(1−cos(20πn/N)) is 0
            // at n=0 and reaches 1 at n=N/20. Example: N=1000 runs n=0..49, and the factor at n=25
            // is 0.5.
            for (int n = 0; n < 0.05 * coefficients.Length; n++)
            {
                coefficients[n] *= 0.5 * (1 - Math.Cos(20 * Math.PI * n / coefficients.Length));
            }
            // Mirror of the fade-in, measured back from the last index, so the final coefficient
            // is multiplied by 0 and the window rises toward the interior.
            for (int n = coefficients.Length - 1; n > 0.95 * (coefficients.Length - 1); n--)
            {
                coefficients[n] *= 0.5 * (1 - Math.Cos(20 * Math.PI * (coefficients.Length - 1 - n) / coefficients.Length));
            }
        }

        private void ApplyScale()
        {
            // Release is applied last, as one uniform factor on the faded coefficients.
            for (int n = 0; n < coefficients.Length; n++)
            {
                coefficients[n] *= parameters.Release;
            }
        }
    }
}
