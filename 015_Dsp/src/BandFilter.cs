/*
 * Defines two concrete ResponseBase types that differ only in storage: BandFilter keeps linear
 * values in Single samples and PeakFilter keeps decibel values in Int16 samples. Each can be built
 * empty on an axis or from a frequency response, whose magnitudes are kept and whose phases and
 * delay are dropped. Resample builds a new instance on the requested axis and fills it through
 * ResponseCore.ResampleInto, which copies directly when the grids match and otherwise
 * spline-resamples the dB values.
 */
namespace s3
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using SA = System.Array;
    using T = System.Type;
    using RT = System.Runtime.Serialization;

    public class BandFilter : ResponseBase
    {
        static ScaleSpec.ScaleKind kind = ScaleSpec.ScaleKind.Linear;


        /// <summary>
        /// Linear storage in Single samples, bounded by the full float range.
        /// </summary>
        static Waveform.SampleFormat format = new Waveform.SampleFormat(Waveform.SampleType.Single, 1.0, -3.4028234663852886E+38, 3.4028234663852886E+38);

        /// <summary>
        /// Default constructor just used for copying objects.
        /// </summary>
        private BandFilter()
        {
        }

        public BandFilter(SampledScale axis)
            : base(kind, format, axis)
        {
        }

        public BandFilter(CompactFrequencyResponse response)
            : base(kind, format, response.Axis)
        {
            SampledScale axis;
            double delay;
            double[] magnitudes;
            double[] phases;
            response.Get(out axis, out magnitudes, out phases, out delay);
            // SetData stores the axis returned by Get rather than response.Axis, and the
            // magnitudes are stored as given, with no conversion to this type's linear kind.
            SetData(axis, magnitudes);
        }

        /// <summary>
        /// Copies source vector to destination vector
        /// </summary>
        public void CopyTo(BandFilter target)
        {
            CopyTo((ResponseBase)(target));
        }

        public BandFilter Clone6()
        {
            BandFilter copy = new BandFilter();
            // The private constructor leaves the object empty; CopyTo supplies a cloned spec and a
            // duplicated scale.
            this.CopyTo(copy);
            return copy;
        }

        public BandFilter Resample(SampledScale axis)
        {
            BandFilter result = new BandFilter(axis);
            // When axis matches this scale, ResampleInto replaces the result's spec with a clone
            // of this one; otherwise the values pass through dB, are spline-resampled and are
            // converted back to linear when stored.
            ResampleInto(ResponseCore.ResampleMethod.Spline, ((ResponseCore)(result)));
            return result;
        }

    }

    public class PeakFilter : ResponseBase, IChannelSource
    {
        static ScaleSpec.ScaleKind kind = ScaleSpec.ScaleKind.Decibel;


        /// <summary>
        /// Same decibel Int16 storage as AdditivePeakFilter.
        /// </summary>
        static Waveform.SampleFormat format = new Waveform.SampleFormat(Waveform.SampleType.Int16, 0.01, -2.0E+02, 2.0E+02);

        /// <summary>
        /// Default constructor just used for copying objects.
        /// </summary>
        private PeakFilter()
        {
        }

        public PeakFilter(SampledScale axis)
            : base(kind, format, axis)
        {
        }

        public PeakFilter(FrequencyResponse response)
            : base(kind, format, response.Axis)
        {
            SampledScale axis;
            double delay;
            double[] magnitudes;
            double[] phases;
            response.Get(out axis, out magnitudes, out phases, out delay);
            // Only the magnitudes are kept, stored as given on the axis returned by Get.
            SetData(axis, magnitudes);
        }

        /// <summary>
        /// Copies source vector to destination vector
        /// </summary>
        public void CopyTo(PeakFilter target)
        {
            CopyTo((ResponseBase)(target));
        }

        public PeakFilter Clone7()
        {
            PeakFilter copy = new PeakFilter();
            this.CopyTo(copy);
            return copy;
        }

        public ChannelSelect Channel
        {
            get
            {
                // Every PeakFilter reports ChannelC.
                return ChannelSelect.ChannelC;
            }
        }

        public PeakFilter Resample(SampledScale axis)
        {
            PeakFilter result = new PeakFilter(axis);
            // Same path as BandFilter.Resample; since this type already stores dB, GetNormalized
            // and SetNormalized pass the values through unchanged.
            ResampleInto(ResponseCore.ResampleMethod.Spline, ((ResponseCore)(result)));
            return result;
        }

    }
}
