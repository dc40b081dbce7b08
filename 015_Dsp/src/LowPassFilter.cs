/*
 * Defines LowPassFilter and HighPassFilter, two SignalTransform types with identical set-ups: both
 * use the Invert phase mode and full-range Double samples for magnitude and phase, and both report
 * ChannelC. Scale builds a new instance on a duplicate of this object's frequency axis and fills
 * it through a linear ResampleInto that takes the given factor, while Resample builds one on a
 * caller-supplied axis and fills it through ResampleWith. HighPassFilter also carries RunDemo,
 * which combines two one-band transforms.
 */
namespace s3
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using SA = System.Array;
    using T = System.Type;
    using RT = System.Runtime.Serialization;

    public class LowPassFilter : SignalTransform, IChannelSource
    {
        /// <summary>
        /// Passed with the two formats below to the SignalTransform base constructor for every
        /// LowPassFilter.
        /// </summary>
        static FilterSpec.PhaseMode phaseMode = FilterSpec.PhaseMode.Invert;

        /// <summary>
        /// Double samples bounded by the full double range; the phase format is the same.
        /// </summary>
        static Waveform.SampleFormat magnitudeFormat = new Waveform.SampleFormat(Waveform.SampleType.Double, 1.0, -1.7976931348623157E+308, 1.7976931348623157E+308);

        static Waveform.SampleFormat phaseFormat = new Waveform.SampleFormat(Waveform.SampleType.Double, 1.0, -1.7976931348623157E+308, 1.7976931348623157E+308);

        /// <summary>
        /// Default constructor just used for copying objects.
        /// </summary>
        private LowPassFilter()
        {
        }

        public LowPassFilter(SampledScale axis)
            : base(phaseMode, magnitudeFormat, phaseFormat, axis)
        {
        }

        public void CopyTo(LowPassFilter target)
        {
            CopyTo((SignalTransform)(target));
        }

        public LowPassFilter Clone3()
        {
            // The private constructor leaves the object empty; CopyTo through SignalTransform
            // fills it.
            LowPassFilter copy = new LowPassFilter();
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

        public LowPassFilter Scale(double factor)
        {
            // The result is built on a duplicate of this object's Frequencies, so input and output
            // share a grid and factor is the only extra input to ResampleInto.
            LowPassFilter result = new LowPassFilter(((FrequencyResponse2)(this)).Frequencies.Duplicate());
            ResampleInto(FrequencyResponse2.ResampleMethod.Linear, factor, ((FrequencyResponse2)(result)));
            return result;
        }

        public LowPassFilter Resample(SampledScale axis)
        {
            LowPassFilter result = new LowPassFilter(axis);
            // Unlike Scale, the result is built on the caller's axis and filled through
            // ResampleWith with linear resampling.
            ResampleWith(FrequencyResponse2.ResampleMethod.Linear, ((FrequencyResponse2)(result)));
            return result;
        }
    }

    public class HighPassFilter : SignalTransform, IChannelSource
    {
        static FilterSpec.PhaseMode phaseMode = FilterSpec.PhaseMode.Invert;

        static Waveform.SampleFormat magnitudeFormat = new Waveform.SampleFormat(Waveform.SampleType.Double, 1.0, -1.7976931348623157E+308, 1.7976931348623157E+308);

        static Waveform.SampleFormat phaseFormat = new Waveform.SampleFormat(Waveform.SampleType.Double, 1.0, -1.7976931348623157E+308, 1.7976931348623157E+308);

        /// <summary>
        /// Default constructor just used for copying objects.
        /// </summary>
        private HighPassFilter()
        {
        }

        public HighPassFilter(SampledScale axis)
            : base(phaseMode, magnitudeFormat, phaseFormat, axis)
        {
        }

        public void CopyTo(HighPassFilter target)
        {
            CopyTo((SignalTransform)(target));
        }

        public HighPassFilter Clone4()
        {
            // The private constructor leaves the object empty; CopyTo through SignalTransform
            // fills it.
            HighPassFilter copy = new HighPassFilter();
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

        public HighPassFilter Scale(double factor)
        {
            // Same as LowPassFilter.Scale: the output grid is a duplicate of this one and factor
            // goes to ResampleInto.
            HighPassFilter result = new HighPassFilter(((FrequencyResponse2)(this)).Frequencies.Duplicate());
            ResampleInto(FrequencyResponse2.ResampleMethod.Linear, factor, ((FrequencyResponse2)(result)));
            return result;
        }

        public HighPassFilter Resample(SampledScale axis)
        {
            HighPassFilter result = new HighPassFilter(axis);
            // Same as LowPassFilter.Resample: built on the caller's axis and filled through
            // ResampleWith.
            ResampleWith(FrequencyResponse2.ResampleMethod.Linear, ((FrequencyResponse2)(result)));
            return result;
        }

        static public void RunDemo()
        {
            // define the domain of the transform
            SampledScale axis;
            // Both transforms are built on this one-band axis, and each AssignCartesian call
            // receives its own duplicate of it.
            axis = new SampledScale(1000.0, 1, 1);
            double delay = 0;

            // define transform 1
            double[] magnitudes = new double[1];
            double[] phases = new double[1];
            HighPassFilter first = new HighPassFilter(axis);
            // The first transform holds magnitude 0, phase 0 and delay 0 in its single band.
            first.AssignCartesian(axis.Duplicate(), magnitudes, phases, delay);

            // define transform 2
            double secondDelay = 0;
            double[] secondMagnitudes = new double[1];
            double[] secondPhases = new double[] {
                    Math.PI};
            HighPassFilter second = new HighPassFilter(axis);
            // The second transform differs from the first only in its phase, pi.
            second.AssignCartesian(axis.Duplicate(), secondMagnitudes, secondPhases, secondDelay);
            // first is the receiver of Subtract and is the transform read back below.
            first.Subtract(second);

            // ExtractCartesian writes through out parameters, so axis, magnitudes, phases and
            // delay are replaced by values taken from first.
            first.ExtractCartesian(out axis, out magnitudes, out phases, out delay);
        }
    }
}
