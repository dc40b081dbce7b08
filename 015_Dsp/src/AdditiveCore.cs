/*
 * Adds dB-oriented operations on top of ResponseCore: AdditiveCore forwards its arithmetic and
 * resampling to the protected ResponseCore helpers, and AdditivePeakFilter fixes the storage to
 * decibel Int16 samples. The combining methods change this object in place, while the ResponseBase
 * passed in supplies the second operand or receives resampled data. ApplyResponse and
 * ApplyResponseSubtracted first plot a SignalTransform onto a fresh ResponseBase built on a
 * duplicate of this object's scale, so both operands share one grid before Combine runs.
 */
namespace s3
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using SA = System.Array;
    using T = System.Type;
    using RT = System.Runtime.Serialization;

    public class AdditiveCore : ResponseCore
    {
        protected AdditiveCore()
        {
        }

        public AdditiveCore(ScaleSpec.ScaleKind kind, Waveform.SampleFormat format, SampledScale axis)
            : base(kind, format, axis)
        {
        }

        /// <summary>
        /// Copies source vector to destination vector
        /// </summary>
        public void CopyTo(AdditiveCore target)
        {
            CopyTo((ResponseCore)(target));
        }

        public AdditiveCore Clone8()
        {
            AdditiveCore copy = new AdditiveCore();
            // The protected parameterless constructor leaves spec and scale null; CopyTo then
            // assigns a cloned spec and a duplicated scale, so the copy is usable only after this
            // call.
            this.CopyTo(copy);
            return copy;
        }

        public void Accumulate(ResponseBase target)
        {
            // Overwrites target with this response resampled by ResampleLinear: 10*log10 of each
            // band width in Hz is subtracted before the spline resample, and nothing is added back
            // on the target grid.
            ResampleLinear((ResponseCore)(target));
        }

        public void MultiplyBy(AdditiveCore other)
        {
            Combine((ResponseCore)(other), ResponseCore.CombineOperation.Multiply);
        }

        public void ApplyResponse(SignalTransform transform)
        {
            // The temporary response uses this object's kind, sample format and a duplicate of its
            // scale, so the plotted values land on this object's grid.
            ResponseBase response = new ResponseBase(Spec.Kind, Spec.Samples.GetFormat(), Scale.Duplicate());
            transform.PlotTo(response);
            AddTo(response);
        }

        public void AddTo(ResponseBase other)
        {
            Combine((ResponseCore)(other), ResponseCore.CombineOperation.Add);
        }

        public void AccumulateThrough(AdditiveCore source, ResponseBase target)
        {
            // target is cloned first because the next two calls overwrite their argument: source
            // is resampled into the clone, this object into target, and target is then combined
            // with the clone using the Subtract operation; source and this keep their values.
            ResponseBase copy = target.Clone5();
            source.Accumulate(copy);
            this.Accumulate(target);
            target.SubtractFrom(copy);
        }

        public void ApplyResponseSubtracted(SignalTransform transform)
        {
            ResponseBase response = new ResponseBase(Spec.Kind, Spec.Samples.GetFormat(), Scale.Duplicate());
            transform.PlotTo(response);
            // Same as ApplyResponse except that the plotted response is merged into this object
            // with the Subtract operation.
            this.SubtractFrom(response);
        }

        public void SubtractFrom(ResponseBase other)
        {
            Combine((ResponseCore)(other), ResponseCore.CombineOperation.Subtract);
        }

        public double TotalPowerDb()
        {
            SampledScale axis;
            double[] levels;
            GetData(out axis, out levels);
            // Treats each stored value as a dB level, sums the band powers 10^(level/10) and
            // converts the sum back to dB; two bands at 0 dB give 10*log10(2), about 3.01 dB. With
            // no bands the sum stays 0 and Math.Log10 returns negative infinity.
            double total = 0;
            for (int band = 0; (band < axis.BandCount); band = (band + 1))
            {
                total = (total 
                            + System.Math.Pow(10.0, (0.1 * levels[band])));
            }
            total = (10.0 * System.Math.Log10(total));
            return total;
        }
    }

    public class AdditivePeakFilter : AdditiveCore, IChannelSource
    {
        static ScaleSpec.ScaleKind kind = ScaleSpec.ScaleKind.Decibel;


        /// <summary>
        /// Shared by every AdditivePeakFilter: decibel values in Int16 samples, built with the same
        /// -200 and 200 that FitTo uses as its decibel clamp.
        /// </summary>
        static Waveform.SampleFormat format = new Waveform.SampleFormat(Waveform.SampleType.Int16, 0.01, -2.0E+02, 2.0E+02);

        /// <summary>
        /// Default constructor just used for copying objects.
        /// </summary>
        private AdditivePeakFilter()
        {
        }

        public AdditivePeakFilter(SampledScale axis)
            : base(kind, format, axis)
        {
        }

        public AdditivePeakFilter(FrequencyResponse response)
            : base(kind, format, response.Axis)
        {
            SampledScale axis;
            double delay;
            double[] magnitudes;
            double[] phases;
            // Only the magnitudes are kept; phases and delay are dropped, and SetData replaces the
            // scale taken from response.Axis with the axis returned by Get.
            response.Get(out axis, out magnitudes, out phases, out delay);
            SetData(axis, magnitudes);
        }

        /// <summary>
        /// Copies source vector to destination vector
        /// </summary>
        public void CopyTo(AdditivePeakFilter target)
        {
            CopyTo((AdditiveCore)(target));
        }

        public AdditivePeakFilter Clone9()
        {
            AdditivePeakFilter copy = new AdditivePeakFilter();
            this.CopyTo(copy);
            return copy;
        }

        public ChannelSelect Channel
        {
            get
            {
                return ChannelSelect.ChannelC;
            }
        }

        public AdditivePeakFilter Resample(SampledScale axis)
        {
            AdditivePeakFilter result = new AdditivePeakFilter(axis);
            // ResampleNormalized subtracts 10*log10 of each source band width, spline-resamples,
            // then adds the target band widths, so the resampling runs on level per Hz rather than
            // level per band.
            ResampleNormalized((ResponseCore)(result));
            return result;
        }

    }
}
