/*
 * Stores a sampled response on a frequency grid: ResponseCore pairs a SampledScale with a
 * ScaleSpec whose kind says whether the samples hold linear amplitudes or decibel levels. Most
 * operations move values into dB through GetNormalized, work there, and store the result through
 * SetNormalized, which converts back to the object's own kind. Resampling runs a spline over those
 * dB values, with optional band-width corrections, and Combine first resamples the other operand
 * onto this object's grid and then stores the merged values in this object. ResponseBase makes the
 * protected arithmetic and a width-corrected resample public. Write and Read persist the scale
 * followed by the spec in a versioned, length-prefixed block.
 */
namespace s3
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using SA = System.Array;
    using T = System.Type;
    using RT = System.Runtime.Serialization;

    public class ResponseBase : ResponseCore
    {

        protected ResponseBase()
        {
        }

        public ResponseBase(ScaleSpec.ScaleKind kind, Waveform.SampleFormat format, SampledScale axis)
            : base(kind, format, axis)
        {
        }

        /// <summary>
        /// Copies source vector to destination vector
        /// </summary>
        public void CopyTo(ResponseBase target)
        {
            CopyTo((ResponseCore)(target));
        }

        public ResponseBase Clone5()
        {
            ResponseBase copy = new ResponseBase();
            this.CopyTo(copy);
            return copy;
        }

        public void Assign(AdditiveCore target)
        {
            // Writes into target, not this object: ResampleDecibel spline-resamples this response
            // onto target's grid, then adds 10*log10 of each target band width in Hz, e.g. +20 dB
            // for a 100 Hz band.
            ResampleDecibel((ResponseCore)(target));
        }

        public void MultiplyBy(ResponseBase other)
        {
            // Combine only reads other, resampling it onto this grid when the grids differ, and
            // stores the merged result in this object.
            Combine((ResponseCore)(other), ResponseCore.CombineOperation.Multiply);
        }

        public void AddTo(ResponseBase other)
        {
            Combine((ResponseCore)(other), ResponseCore.CombineOperation.Add);
        }

        public void SubtractFrom(ResponseBase other)
        {
            Combine((ResponseCore)(other), ResponseCore.CombineOperation.Subtract);
        }
    }



    /// <summary>
    /// Base storage for the response types; Initialize sizes the sample waveform from the scale's
    /// BandCount.
    /// </summary>
    public class ResponseCore : IWritable, IReadable, IObjectProvider
    {
        protected enum ResampleMethod
        {
            Spline,
        }

        protected enum CombineOperation
        {
            Multiply,

            Add,

            Subtract,
        }

        /// <summary>
        /// Holds the storage kind and the sample waveform; CopyTo on a target replaces it
        /// wholesale.
        /// </summary>
        private ScaleSpec spec;

        /// <summary>
        /// Grid the samples belong to; Initialize and SetData keep the reference they are given,
        /// while GetData and CopyTo hand out duplicates.
        /// </summary>
        private SampledScale scale;

        protected ResponseCore()
        {
        }

        protected ResponseCore(ScaleSpec.ScaleKind kind, Waveform.SampleFormat format, SampledScale axis)
        {
            this.Initialize(kind, format, axis);
        }

        private void Initialize(ScaleSpec.ScaleKind kind, Waveform.SampleFormat format, SampledScale axis)
        {
            // The axis reference is kept as given, not duplicated.
            this.scale = axis;
            this.spec = new ScaleSpec(kind, format, this.scale.BandCount);
        }

        /// <summary>
        /// The spec is cloned and the scale is copied with Duplicate, so the target shares no state
        /// with this object.
        /// </summary>
        public void CopyTo(ResponseCore target)
        {
            target.Spec = this.spec.Clone();
            target.scale = this.scale.Duplicate();
        }

        public ResponseCore Clone()
        {
            // The copy is always a plain ResponseCore, whatever the runtime type of this object;
            // callers below use it as a scratch holder with this object's kind and grid.
            ResponseCore copy = new ResponseCore();
            this.CopyTo(copy);
            return copy;
        }

        protected ScaleSpec Spec
        {
            get
            {
                return this.spec;
            }
            set
            {
                this.spec = value;
            }
        }

        public SampledScale Scale
        {
            get
            {
                return this.scale;
            }
        }

        protected void GetData(out SampledScale axis, out double[] values)
        {
            axis = this.scale.Duplicate();
            // The scale comes back duplicated, but the values come back in whatever form the spec
            // stores them.
            this.spec.Samples.ToArray(out values);
        }

        protected void SetData(SampledScale axis, double[] values)
        {
            // The axis is stored by reference.
            this.scale = axis;
            this.spec.Samples.SetSamples(values);
        }

        public void FitTo(double[] samples, double sampleRate, SampledScale axis)
        {
            // samples is the caller's own array and is handed to SquareVectorRange over its full
            // length before any band is integrated.
            VectorMath.SquareVectorRange(samples, 0, samples.Length);

            double lower = 0;
            double upper = 0;
            double power = 0;
            int band = 0;
            bool finished = false;
            double[] levels = new double[axis.BandCount];

            for (band = 0; (band < axis.BandCount); band = (band + 1))
            {
                // Once IntegrateSamples reports finished, no further integration runs and every
                // later band reuses the last power value.
                if (!finished)
                {
                    lower = axis.LowerEdgeFrequency(band);
                    upper = axis.UpperEdgeFrequency(band);
                    power = VectorMath.IntegrateSamples(samples, sampleRate, lower, upper, VectorMath.IntegrationMode.Averaged, out finished);
                }


                ScaleSpec.ScaleKind kind = this.spec.Kind;
                switch (kind)
                {
                    case ScaleSpec.ScaleKind.Linear:
                        // Linear storage keeps amplitude, the square root of the band power: power
                        // 4 stores 2.
                        levels[band] = ScaleConverter.PowerToAmplitude(power);
                        break;

                    case ScaleSpec.ScaleKind.Decibel:
                        // Decibel levels are clamped to -200..200; the thresholds sit where
                        // 10*log10 gives exactly those limits (1E-20 gives -200), while a power of
                        // 1E-3 stores -30 dB.
                        if ((power < 1E-20))
                            levels[band] = -2.0E+02;
                        else
                            if ((power > 1E+20))
                            levels[band] = 2.0E+02;
                        else
                            levels[band] = ScaleConverter.PowerToDb(power);
                        break;
                }
            }
            // The axis passed in becomes this object's scale, replacing the one it was built with.
            this.SetData(axis, levels);
        }

        protected double Evaluate(double frequency)
        {
            // Returns the stored sample at the band index ClampedIndexOfFrequency gives, in the
            // storage kind.
            int index = this.scale.ClampedIndexOfFrequency(frequency);
            return this.spec.Samples.GetValue(index);
        }

        protected double TotalLevel()
        {
            // Largest stored sample, in the storage kind.
            return this.spec.Samples.GetMaximum();
        }

        protected double TotalNormalized()
        {
            // Smallest stored sample, in the storage kind.
            return this.spec.Samples.GetMinimum();
        }

        public void GetNormalized(out SampledScale axis, out double[] values)
        {
            // Yields dB levels for either kind: Linear values go through AmplitudeToDb, Decibel
            // values come back as stored; SetNormalized undoes this, and the pair is the common
            // form for resampling and Combine.
            this.GetData(out axis, out values);
            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Linear:
                    ScaleConverter.AmplitudeToDb(values);
                    break;
            }
        }

        public void SetNormalized(SampledScale axis, double[] values)
        {
            // Takes dB levels and stores them in this object's kind; the caller's values array is
            // converted in place before SetData keeps it.
            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Linear:
                    ScaleConverter.DbToAmplitude(values);
                    break;

                case ScaleSpec.ScaleKind.Decibel:
                    break;
            }
            this.SetData(axis, values);
        }

        public void GetDecibel(out SampledScale axis, out double[] values)
        {
            // Returns amplitudes: Linear values as stored, Decibel values through DbToAmplitude.
            this.GetData(out axis, out values);

            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Linear:
                    break;

                case ScaleSpec.ScaleKind.Decibel:
                    ScaleConverter.DbToAmplitude(values);
                    break;
            }
        }

        public void SetDecibel(SampledScale axis, double[] values)
        {
            // Takes amplitudes, the form GetDecibel returns, converting them to dB only for
            // Decibel storage.
            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Decibel:
                    ScaleConverter.AmplitudeToDb(values);
                    break;

                case ScaleSpec.ScaleKind.Linear:
                    break;
            }
            this.SetData(axis, values);
        }

        public void GetLinear(out SampledScale axis, out double[] values)
        {
            // Returns powers: squared amplitudes for Linear storage, 10^(level/10) through
            // DbToPower for Decibel.
            this.GetData(out axis, out values);

            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Linear:
                    ScaleConverter.AmplitudeToPower(values);
                    break;

                case ScaleSpec.ScaleKind.Decibel:
                    ScaleConverter.DbToPower(values);
                    break;
            }
        }

        public void SetLinear(SampledScale axis, double[] values)
        {
            // Takes powers and stores them in the object's kind: square roots for Linear, dB for
            // Decibel.
            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Linear:
                    ScaleConverter.PowerToAmplitude(values);
                    break;

                case ScaleSpec.ScaleKind.Decibel:
                    ScaleConverter.PowerToDb(values);
                    break;
            }
            this.SetData(axis, values);
        }

        public double EvaluateScaled(double frequency)
        {

            // Value at the frequency expressed in dB.
            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Linear:
                    return ScaleConverter.AmplitudeToDb(this.Evaluate(frequency));

                case ScaleSpec.ScaleKind.Decibel:
                default:
                    return this.Evaluate(frequency);
            }
        }

        public double TotalDecibel()
        {

            // Largest sample expressed in dB.
            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Linear:
                    return ScaleConverter.AmplitudeToDb(this.TotalLevel());

                case ScaleSpec.ScaleKind.Decibel:
                default:
                    return this.TotalLevel();
            }
        }

        public double TotalLinear()
        {

            // Smallest sample expressed in dB.
            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Linear:
                    return ScaleConverter.AmplitudeToDb(this.TotalNormalized());

                case ScaleSpec.ScaleKind.Decibel:
                default:
                    return this.TotalNormalized();
            }
        }

        public double EvaluateDecibel(double frequency)
        {

            // Returns power: amplitude squared for Linear, 10^(level/10) for Decibel, so 20 dB
            // gives 100.
            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Linear:
                    return ScaleConverter.AmplitudeToPower(this.Evaluate(frequency));

                case ScaleSpec.ScaleKind.Decibel:
                    return ScaleConverter.DbToPower(this.Evaluate(frequency));
            }

            return this.Evaluate(frequency);
        }

        public double EvaluateLinear(double frequency)
        {

            // Returns amplitude: Decibel samples go through DbToAmplitude, Linear samples are
            // returned as stored.
            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Decibel:
                    return ScaleConverter.DbToAmplitude(this.Evaluate(frequency));
            }

            return this.Evaluate(frequency);
        }

        public double TotalPower()
        {

            // Largest sample as an amplitude.
            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Decibel:
                    return ScaleConverter.DbToAmplitude(this.TotalLevel());
            }

            return this.TotalLevel();
        }

        public double TotalScaledPower()
        {

            // Smallest sample as an amplitude.
            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Decibel:
                    return ScaleConverter.DbToAmplitude(this.TotalNormalized());
            }

            return this.TotalNormalized();
        }


        public void Fill(double value)
        {
            // Applies value as a dB gain rather than setting samples: Linear samples are
            // multiplied by 10^(value/20) and Decibel samples get value added, so 6 multiplies by
            // about 1.995 or adds 6.
            ScaleSpec.ScaleKind kind = this.spec.Kind;
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Linear:
                    this.spec.Samples.Scale(ScaleConverter.DbToAmplitude(value));
                    break;

                case ScaleSpec.ScaleKind.Decibel:
                default:
                    this.spec.Samples.AddOffset(value);
                    break;
            }
        }

        protected void Integrate(double center, double bandwidth, ScaleSpec.ScaleKind kind, out double result)
        {
            SampledScale axis;
            axis = this.scale.Duplicate();
            double lowerPosition;
            // center and bandwidth are octave values; the edges center - bandwidth/2 and center +
            // bandwidth/2 become fractional band positions, rounded to the first and last band
            // indices.
            lowerPosition = axis.PositionOfOctave((center - 0.5 * bandwidth));
            int first;
            first = ((int)(System.Math.Round(lowerPosition)));
            double upperPosition;
            upperPosition = axis.PositionOfOctave((center + 0.5 * bandwidth));
            int last;
            last = ((int)(System.Math.Round(upperPosition)));
            double span;
            // span is the full width in Hz between the unrounded edges and divides every band
            // weight.
            span = (axis.FrequencyOfPosition(upperPosition) - axis.FrequencyOfPosition(lowerPosition));
            double total = 0;
            double value = 0;
            for (int band = first; (band <= last); band = (band + 1))
            {
                // Bands outside the grid are skipped and their share of span is dropped, not
                // redistributed, so an interval partly off the grid gives a smaller total.
                if (((band >= 0)
                            && (band < axis.BandCount)))
                {
                    double lower;
                    lower = axis.LowerEdgeFrequency(band);
                    double upper;
                    upper = axis.UpperEdgeFrequency(band);
                    // The end bands are clipped to the exact edge frequencies, so each weight is
                    // the fraction of span that band covers.
                    if ((band == first))
                    {
                        lower = axis.FrequencyOfPosition(lowerPosition);
                    }
                    if ((band == last))
                    {
                        upper = axis.FrequencyOfPosition(upperPosition);
                    }
                    double weight;
                    weight = ((upper - lower) 
                                / span);
                    double position;
                    position = axis.OctaveOfPosition(((double)(band)));
                    // EvaluateDecibel yields power, so total is a width-weighted mean power; it is
                    // called with the band's octave value from OctaveOfPosition.
                    value = this.EvaluateDecibel(position);
                    total = (total 
                                + (weight * value));
                }
            }
            // Example: two bands each covering half the span with powers 1 and 3 give total 2,
            // which is 3.01 dB for Decibel or about 1.414 for Linear.
            switch (kind)
            {
                case ScaleSpec.ScaleKind.Decibel:
                    result = ScaleConverter.PowerToDb(total);
                    break;

                case ScaleSpec.ScaleKind.Linear:
                default:
                    result = ScaleConverter.PowerToAmplitude(total);
                    break;
            }
        }

        public void Integrate(double center, double bandwidth, out double result)
        {
            // Same averaging with the result in dB.
            this.Integrate(center, bandwidth, ScaleSpec.ScaleKind.Decibel, out result);
        }

        public void Integrate2(double center, double bandwidth, out double result)
        {
            // Same averaging with the result as an amplitude.
            this.Integrate(center, bandwidth, ScaleSpec.ScaleKind.Linear, out result);
        }

        protected void ResampleInto(ResponseCore.ResampleMethod method, ResponseCore target)
        {
            SampledScale targetScale = target.Scale;
            // When the grids match, CopyTo replaces the target's spec and scale outright, so the
            // target also takes on this object's kind and sample format.
            if (targetScale.MatchesScale(this.Scale))
            {
                this.CopyTo(target);
                return;
            }

            double[] levels;
            SampledScale axis;
            // Otherwise values move as dB levels: GetNormalized here, the four-argument
            // SplineResample onto the target scale, and SetNormalized converting into the target's
            // own kind.
            this.GetNormalized(out axis, out levels);

            double[] resampled;
            ScaleConverter.SplineResample(axis, levels, targetScale, out resampled);
            target.SetNormalized(targetScale, resampled);
        }

        protected void ResampleNormalized(ResponseCore target)
        {
            SampledScale axis;
            double[] levels;
            // Works on a clone so this object's values stay as they are.
            ResponseCore copy = this.Clone();

            copy.GetNormalized(out axis, out levels);
            // Subtracting 10*log10 of each band width turns band levels into levels per Hz: 30 dB
            // over a 100 Hz band becomes 10 dB.
            for (int band = 0; (band < axis.BandCount); band = (band + 1))
            {
                levels[band] = (levels[band] 
                            - (10.0 
                            * System.Math.Log10((axis.UpperEdgeFrequency(band) - axis.LowerEdgeFrequency(band)))));
            }
            copy.SetNormalized(axis, levels);

            // ResampleInto either copies or spline-resamples the per-Hz levels onto the target
            // grid.
            copy.ResampleInto(ResponseCore.ResampleMethod.Spline, target);

            target.GetNormalized(out axis, out levels);
            // Adding back the target band widths restores band levels: 10 dB per Hz in a 200 Hz
            // band becomes about 33.01 dB.
            for (int band = 0; (band < axis.BandCount); band = (band + 1))
            {
                levels[band] = (levels[band] 
                            + (10.0 
                            * System.Math.Log10((axis.UpperEdgeFrequency(band) - axis.LowerEdgeFrequency(band)))));
            }
            target.SetNormalized(axis, levels);
        }

        protected void ResampleDecibel(ResponseCore target)
        {

            // Treats this object's values as per-Hz levels: they are resampled directly and only
            // the target band widths are added.
            this.ResampleInto(ResponseCore.ResampleMethod.Spline, target);
            SampledScale axis;
            double[] levels;
            target.GetNormalized(out axis, out levels);

            for (int band = 0; (band < axis.BandCount); band = (band + 1))
            {
                levels[band] = (levels[band] 
                            + (10.0 
                            * System.Math.Log10((axis.UpperEdgeFrequency(band) - axis.LowerEdgeFrequency(band)))));
            }
            target.SetNormalized(axis, levels);
        }

        protected void ResampleLinear(ResponseCore target)
        {
            // The mirror of ResampleDecibel: source widths are removed on a clone but none are
            // added back, so the target ends with per-Hz levels.
            ResponseCore copy = this.Clone();

            SampledScale axis;
            double[] levels;
            copy.GetNormalized(out axis, out levels);
            for (int band = 0; (band < axis.BandCount); band = (band + 1))
            {
                levels[band] = (levels[band] 
                            - (10.0 
                            * System.Math.Log10((axis.UpperEdgeFrequency(band) - axis.LowerEdgeFrequency(band)))));
            }
            copy.SetNormalized(axis, levels);

            // Resample
            copy.ResampleInto(ResponseCore.ResampleMethod.Spline, target);
        }

        public void ApplyTo(FrequencyResponse2 target)
        {
            SampledScale axis;
            double[] levels;
            // The dB levels become magnitudes with zero phase and zero delay, on a duplicate of
            // this grid.
            this.GetNormalized(out axis, out levels);
            double[] phases = new double[levels.Length];
            double delay = 0;
            target.AssignCartesian(axis, levels, phases, delay);
        }

        protected void Combine(ResponseCore other, ResponseCore.CombineOperation operation)
        {
            SampledScale axis;
            double[] levels;
            this.GetNormalized(out axis, out levels);

            // Now resample to same grid
            double[] otherLevels;
            // When the grids match, other's dB values are used directly; otherwise other is
            // resampled into a clone of this object, so both arrays follow this grid and other
            // keeps its values.
            if (this.scale.MatchesScale(other.Scale))
            {
                other.GetNormalized(out axis, out otherLevels);
            }
            else
            {
                // Copy and resample
                ResponseCore copy = this.Clone();
                other.ResampleInto(ResponseCore.ResampleMethod.Spline, copy);
                copy.GetNormalized(out axis, out otherLevels);
            }

            switch (operation)
            {
                // Multiply converts both arrays with DbToAmplitude, runs FourierFacade.Normalize
                // and converts levels back to dB; Add and Subtract work on the dB arrays directly.
                case ResponseCore.CombineOperation.Multiply:
                    ScaleConverter.DbToAmplitude(levels);
                    ScaleConverter.DbToAmplitude(otherLevels);
                    FourierFacade.Normalize(otherLevels, levels);
                    ScaleConverter.AmplitudeToDb(levels);
                    break;

                case ResponseCore.CombineOperation.Add:
                    FourierFacade.Normalize(otherLevels, levels);
                    break;

                case ResponseCore.CombineOperation.Subtract:
                    // Subtract vector
                    FourierFacade.InverseTransform(otherLevels, levels);
                    break;
            }
            // The result is stored on this object's own scale; the axis variable filled from other
            // is not used here.
            this.SetNormalized(scale, levels);
        }

        public void Write(IBinaryWriter writer)
        {
            BlockLengthPatcher patcher = new BlockLengthPatcher(writer);
            // Block layout: length, version 0, revision 0, then the scale and the spec.
            patcher.BeginBlock();
            short version = ((short)(0));
            writer.WriteInt16(version);
            short revision = ((short)(0));
            writer.WriteInt16(revision);
            scale.Write(writer);
            spec.Write(writer);
            patcher.EndBlock();
        }

        public int Read(IBinaryReader reader)
        {
            // start is taken before the length field, so start + length is the block end every
            // later exit seeks to; a non-positive length returns -1 without seeking.
            long start = reader.GetPosition();
            int length = reader.ReadInt32();
            if (length <= 0)
            {
                return -1;
            }
            short version = (reader.ReadInt16());
            // Only version 0 is accepted; any other value skips the block and returns -1.
            if (((version < 0)
                        || (version > 0)))
            {
                reader.SetPosition((start + length));
                return -1;
            }
            short revision = (reader.ReadInt16());
            // Reading needs scale and spec to exist, which an instance from the protected
            // constructor lacks. A negative revision skips both and still returns 0.
            if ((revision >= 0))
            {
                if ((this.scale.Read(reader) != 0))
                {
                    reader.SetPosition((start + length));
                    return -1;
                }
                if ((this.spec.Read(reader) != 0))
                {
                    reader.SetPosition((start + length));
                    return -1;
                }
            }
            reader.SetPosition((start + length));
            return 0;
        }

        object IObjectProvider.GetObject()
        {
            // Returns a plain ResponseCore copy, even for derived types.
            return Clone();
        }
    }
}
