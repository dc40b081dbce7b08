/*
 * Holds a spectrum as two per-band component arrays inside a FilterSpec, together with the
 * frequency scale those bands sit on and a delay kept apart from the phase. The PhaseMode of the
 * FilterSpec decides what the components mean, as the conversions in Reconstruct show: Shift
 * stores dB and phase, None stores amplitude and phase, and Invert stores real and imaginary
 * parts. Each Extract, Apply and Assign method converts between the stored mode and one fixed
 * representation. The sampling, resampling and combining methods work through these methods,
 * mostly through the dB-and-phase one. Write and Read store the scale, the format and the delay in
 * a versioned, length-prefixed block.
 */
using System;

namespace s3
{
    /// <summary>
    /// An object representing a complex spectrum on a frequency scale.
    /// </summary>  
    public class FrequencyResponse2 : IWritable, IReadable, IObjectProvider
    {
        /// <summary>
        /// Implements a complex data array with a given format
        /// (Cartesian, polar, or log-polar), and holding information about min and max
        /// value.
        /// </summary>
        private FilterSpec format;

        /// <summary>
        /// Time offset that has been separated from the phase values.
        /// </summary>
        private double delay;

        /// <summary>
        /// Describes the frequency positions of the bins.
        /// </summary>
        private SampledScale frequencies;

        /// <summary>
        /// Default constructor, used for copies and deserialization.
        /// </summary>
        protected FrequencyResponse2() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mode">Enum value describing the data format</param>
        /// <param name="firstFormat">Sample format of the first component</param>
        /// <param name="secondFormat">Sample format of the second component</param>
        /// <param name="scale">Frequency scale of the spectrum</param>
        protected FrequencyResponse2(FilterSpec.PhaseMode mode, Waveform.SampleFormat firstFormat, Waveform.SampleFormat secondFormat, SampledScale scale)
        {
            // Only the scale and the format are set here; the delay keeps its default of zero.
            Initialize(mode, firstFormat, secondFormat, scale);
        }

        /// <summary>
        /// Stores the given scale object itself rather than a duplicate, and passes its BandCount
        /// to the FilterSpec so the format is sized for the bands of that scale.
        /// </summary>
        private void Initialize(FilterSpec.PhaseMode mode, Waveform.SampleFormat firstFormat, Waveform.SampleFormat secondFormat, SampledScale scale)
        {
            frequencies = scale;
            format = new FilterSpec(mode, firstFormat, secondFormat, frequencies.BandCount);
        }

        /// <summary>
        /// Copy this object into the specified object, which becomes an exact
        /// copy, having the same data format, values, scale and delay.
        /// </summary>
        /// <param name="target">the object to become a copy of this object. Cannot be NULL.</param>
        public void CopyInto(FrequencyResponse2 target)
        {
            // The target gets a clone of the FilterSpec and a duplicate of the scale rather than
            // these objects themselves, and it takes on this object's mode in place of its own.
            target.Format = format.Clone();
            target.delay = delay;
            target.frequencies = frequencies.Duplicate();
        }

        /// <summary>
        /// Returns a copy of this object, which is an exact duplicate, containing
        /// same data format, values, scale and delay.
        /// </summary>
        /// <returns>the new object</returns>
        public FrequencyResponse2 CreateCopy()
        {
            // The parameterless constructor leaves format and scale null; CopyInto fills both
            // before the copy is returned.
            FrequencyResponse2 copy = new FrequencyResponse2();
            CopyInto(copy);
            return copy;
        }

        /// <summary>
        /// Copy values from this spectrum into the specified object. The data
        /// format of the target stays unmodified; values are automatically
        /// converted to match its format. Basically, this is a transformation of
        /// data format without any effect on the data (besides the change of
        /// representation).
        /// </summary>
        /// <param name="target">the object that takes the values</param>
        public void ConvertTo(FrequencyResponse2 target)
        {
            SampledScale scale;
            double offset;
            double[] first, second;

            // Picks the representation that matches this object's stored mode (polar for None,
            // real/imaginary for Invert, dB/phase otherwise), so only the target side does a real
            // conversion, and the target keeps its own mode.
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:                    
                    ExtractPolar(out scale, out first, out second, out offset);
                    target.AssignPolar(scale, first, second, offset);
                    return;
                case FilterSpec.PhaseMode.Invert:
                    ExtractAlternate(out scale, out first, out second, out offset);
                    target.AssignAlternate(scale, first, second, offset);
                    return;
                default:
                    ExtractCartesian(out scale, out first, out second, out offset);
                    target.AssignCartesian(scale, first, second, offset);
                    return;
            }
        }

        /// <summary>
        /// Implements the format type that describes the data format of the
        /// complex values stored in this object.
        /// </summary>
        protected FilterSpec Format
        {
            get { return format; }
            set { format = value; }
        }

        /// <summary>
        /// Get the frequency scale of this spectrum.
        /// </summary>
        public SampledScale Frequencies
        {
            get { return frequencies; }
        }

        /// <summary>
        /// Get the time offset that has been separated from the phase values.
        /// </summary>
        public double Delay
        {
            get { return delay; }
        }

        protected void ExtractParts(out SampledScale scale, out double[] first, out double[] second, out double offset)
        {
            // Returns new arrays and a duplicated scale, so callers may convert the results in
            // place without touching the stored data.
            scale = frequencies.Duplicate();
            format.First.ToArray(out first);
            format.Second.ToArray(out second);
            offset = delay;
        }

        protected void ExportParts(double[] first, double[] second)
        {
            // Writes the stored components unconverted into arrays the caller owns, so one pair of
            // buffers can be reused over many calls, as CombineAll does.
            format.First.FillArray(first);
            format.Second.FillArray(second);
        }

        protected void ImportParts(SampledScale scale, double[] first, double[] second, double offset)
        {
            // Keeps the scale object as given, so a caller that uses the same scale object
            // afterwards shares it with this spectrum. The arrays must already be in the stored
            // mode, because no conversion happens here.
            frequencies = scale;
            format.First.SetSamples(first);
            format.Second.SetSamples(second);
            delay = offset;
        }

        private double EstimateDelay(double[] power, double[] phase, double binSpacing)
        {
            // Fits a line of phase over bin index and turns its slope into a time; each bin is
            // weighted by the reciprocal of its power, clamped to the range 1e-9 to 1e9 so that
            // zero or huge powers give finite weights.
            double[] positions = new double[phase.Length];
            double[] weights = new double[phase.Length];

            for (int i = 0; i < phase.Length; i++)
            {
                positions[i] = i;
                weights[i] = MathUtil.ClampDouble(1.0 / power[i], 1e-9, 1e9);
            }

            double intercept, slope, statC, statD, statE, statF, seconds;

            // The phase must already be unwrapped, or the 2π jumps would distort the fitted slope;
            // only the slope is used afterwards.
            LinearRegression.FitLine(positions, phase, phase.Length, weights, 1, out intercept, out slope, out statC,
                out statD, out statE, out statF);
            // The slope is in radians per bin; dividing by 2π times the bin spacing gives seconds.
            // For example, a slope of -0.0628 rad per bin at 10 Hz spacing gives -0.001 s, and the
            // method returns 0.001 s.
            seconds = slope / (2 * Math.PI * binSpacing);

            return -seconds;
        }

        /// <summary>
        /// Builds this spectrum from per-bin magnitude and phase values. The values
        /// are averaged over the bands of the given scale and stored in the data
        /// format of this object. Optionally, the linear phase (a constant delay)
        /// is estimated by a weighted regression line and separated from the phase.
        /// </summary>
        /// <param name="magnitudes">Magnitude values, one per bin. They are squared in place.</param>
        /// <param name="phases">Phase values, one per bin. They are unwrapped in place.</param>
        /// <param name="binSpacing">Spacing of the bins in Hz</param>
        /// <param name="removeDelay">If true, the linear phase of the result is compensated.</param>
        /// <param name="scale">The frequency scale of the result.</param>
        public void Reconstruct(double[] magnitudes, double[] phases, double binSpacing, bool removeDelay,
            SampledScale scale)
        {
            // Both caller arrays are changed in place: phases are unwrapped, and magnitudes are
            // squared into power values, which the rest of the method works with.
            VectorMath.UnwrapPhase(phases);
            VectorMath.SquareVectorRange(magnitudes, 0, magnitudes.Length);

            double estimatedDelay = 0;

            if (removeDelay)
            {
                // The delay is estimated from the power and the unwrapped phase. It is stored
                // later as the delay of this object, so the delay plus the remaining phase still
                // describe the measured phase.
                estimatedDelay = EstimateDelay(magnitudes, phases, binSpacing);
                for (int i = 0; i < phases.Length; i++)
                {
                    // Each phase is wrapped first, then shifted by 2π times the bin frequency
                    // (i·binSpacing) times the delay. With a delay of 0.001 s, 10 Hz spacing and
                    // bin 50, the shift is 50·10·2π·0.001 = π.
                    phases[i] = MathUtil.Wrap(phases[i], Math.PI);
                    phases[i] = MathUtil.Wrap(phases[i] + i * binSpacing * 2 * Math.PI * estimatedDelay,
                        Math.PI);
                }

                // The wrapping above leaves jumps of 2π, so the phase is unwrapped again before
                // band averaging; averaging across a jump would give meaningless values.
                VectorMath.UnwrapPhase(phases);
            }

            double lower = 0, upper = 0, power = 0, phase = 0;
            int band = 0;
            bool exhausted = false;
            double[] first, second;
            first = new double[scale.BandCount];
            second = new double[scale.BandCount];

            // Both output arrays have one entry per band of the target scale, not per input bin.
            for (band = 0; band < scale.BandCount; band++)
            {
                // Once an integration reports exhausted, later bands skip integration and reuse
                // the last power and phase; the flag comes from the phase call, which overwrites
                // the flag from the power call.
                if (!exhausted)
                {
                    lower = scale.LowerEdgeFrequency(band);
                    upper = scale.UpperEdgeFrequency(band);
                    // Averages the samples between the band edges, taking the bin spacing as the
                    // frequency step, so each band gets a mean power and a mean phase.
                    power = VectorMath.IntegrateSamples(magnitudes, binSpacing, lower, upper, VectorMath.IntegrationMode.Averaged, out exhausted);
                    phase = VectorMath.IntegrateSamples(phases, binSpacing, lower, upper, VectorMath.IntegrationMode.Averaged, out exhausted);
                }

                switch (format.Mode)
                {
                    case FilterSpec.PhaseMode.Shift:
                        // Power below 1e-20 or above 1e20 is clamped to -200 or 200 dB, which
                        // equal 10·log10 of those limits, so zero power gives a finite floor
                        // instead of minus infinity.
                        if (power < 1e-20)
                        {
                            first[band] = -200;
                        }
                        else if (power > 1e20)
                        {
                            first[band] = 200;
                        }
                        else
                        {
                            first[band] = ScaleConverter.PowerToDb(power);
                        }
                        second[band] = phase;
                        break;
                    case FilterSpec.PhaseMode.None:
                        first[band] = ScaleConverter.PowerToAmplitude(power);
                        second[band] = phase;
                        break;
                    case FilterSpec.PhaseMode.Invert:
                        // In Invert mode the band power and phase are turned into real and
                        // imaginary parts together.
                        ScaleConverter.PowerPolarToRectangular(power, phase, out first[band], out second[band]);
                        break;
                }
            }

            // The estimated delay is stored as the delay, or zero when removeDelay is false, and
            // the scale passed in becomes this object's scale.
            ImportParts(scale, first, second, estimatedDelay);
        }

        protected void SamplePair(double frequency, out double first, out double second)
        {
            // Reads the single bin at the index the scale returns for this frequency; there is no
            // interpolation between neighbouring bins.
            int index = frequencies.ClampedIndexOfFrequency(frequency);
            first = format.First.GetValue(index);
            second = format.Second.GetValue(index);
        }

        protected double SampleFirst(double frequency)
        {
            int index = frequencies.ClampedIndexOfFrequency(frequency);
            return format.First.GetValue(index);
        }

        protected double GetFirstAverage()
        {
            // Returns the maximum of the stored first component, in whatever unit the stored mode
            // uses.
            return format.First.GetMaximum();
        }

        protected double GetFirstIntegral()
        {
            // Returns the minimum of the stored first component, in the stored unit.
            return format.First.GetMinimum();
        }

        protected double SampleSecond(double frequency)
        {
            int index = frequencies.ClampedIndexOfFrequency(frequency);
            return format.Second.GetValue(index);
        }

        protected double GetSecondAverage()
        {
            // Returns the maximum of the stored second component.
            return format.Second.GetMaximum();
        }

        protected double GetSecondIntegral()
        {
            // Returns the minimum of the stored second component.
            return format.Second.GetMinimum();
        }

        /// <summary>
        /// Returns fresh arrays with the first component in dB and the second as phase, whatever
        /// the stored mode: None amplitudes are converted to dB, Invert parts to dB and phase, and
        /// Shift data already have this form.
        /// </summary>
        public void ExtractCartesian(out SampledScale scale, out double[] first, out double[] second, out double offset)
        {
            ExtractParts(out scale, out first, out second, out offset);

            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                    ScaleConverter.AmplitudeToDb(first);
                    break;
                case FilterSpec.PhaseMode.Invert:
                    // Copies of the inputs are passed because the outputs overwrite the same
                    // arrays; reading from the copies keeps the real part intact while the dB
                    // values are written over it.
                    ScaleConverter.PolarArraysToDb(VectorMath.Copy(first), VectorMath.Copy(second), first, second);
                    break;
            }
        }

        /// <summary>
        /// Does the same as ExtractCartesian, but into arrays and a scale object supplied by the
        /// caller; the offset comes back through the ref parameter, and the arrays are expected to
        /// hold one value per band.
        /// </summary>
        public void ApplyCartesian(SampledScale scale, double[] first, double[] second, ref double offset)
        {
            ExportParts(first, second);
            offset = Delay;
            Frequencies.CopyTo(scale);

            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                    ScaleConverter.AmplitudeToDb(first);
                    break;
                case FilterSpec.PhaseMode.Invert:
                    ScaleConverter.PolarArraysToDb(VectorMath.Copy(first), VectorMath.Copy(second), first, second);
                    break;
            }
        }

        /// <summary>
        /// The caller's arrays are converted in place from dB and phase into the stored mode and
        /// then handed to ImportParts, so they must not be reused by the caller as dB data.
        /// </summary>
        public void AssignCartesian(SampledScale scale, double[] first, double[] second, double offset)
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                    ScaleConverter.DbToAmplitude(first);
                    break;
                case FilterSpec.PhaseMode.Invert:
                    ScaleConverter.DbPolarToRectangular(first, second);
                    break;
            }

            ImportParts(scale, first, second, offset);
        }

        /// <summary>
        /// Returns amplitude and phase: Shift dB values become amplitudes, and Invert real and
        /// imaginary parts become magnitude and phase. None data already have this form.
        /// </summary>
        public void ExtractPolar(out SampledScale scale, out double[] first, out double[] second, out double offset)
        {
            ExtractParts(out scale, out first, out second, out offset);

            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.Shift:
                    ScaleConverter.DbToAmplitude(first);
                    break;
                case FilterSpec.PhaseMode.Invert:
                    ScaleConverter.PolarArraysToMagnitude(VectorMath.Copy(first), VectorMath.Copy(second), first, second);
                    break;
            }
        }

        /// <summary>
        /// Converts amplitude and phase in the caller's arrays into the stored mode, in place,
        /// before storing them and the scale.
        /// </summary>
        public void AssignPolar(SampledScale scale, double[] first, double[] second, double offset)
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.Shift:
                    ScaleConverter.AmplitudeToDb(first);
                    break;
                case FilterSpec.PhaseMode.Invert:
                    ScaleConverter.PolarToRectangular(first, second);
                    break;
            }

            ImportParts(scale, first, second, offset);
        }

        /// <summary>
        /// Returns the first component as linear power with the second as phase, from any stored
        /// mode.
        /// </summary>
        public void ExtractDecibel(out SampledScale scale, out double[] first, out double[] second, out double offset)
        {
            ExtractParts(out scale, out first, out second, out offset);

            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                    ScaleConverter.AmplitudeToPower(first);
                    break;
                case FilterSpec.PhaseMode.Invert:
                    ScaleConverter.PolarArraysToPower(VectorMath.Copy(first), VectorMath.Copy(second), first, second);
                    break;
                case FilterSpec.PhaseMode.Shift:
                    ScaleConverter.DbToPower(first);
                    break;
            }
        }

        /// <summary>
        /// Takes linear power and phase and converts them in place into the stored mode before
        /// storing them.
        /// </summary>
        public void AssignDecibel(SampledScale scale, double[] first, double[] second, double offset)
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                    ScaleConverter.PowerToAmplitude(first);
                    break;
                case FilterSpec.PhaseMode.Shift:
                    ScaleConverter.PowerToDb(first);
                    break;
                case FilterSpec.PhaseMode.Invert:
                    ScaleConverter.PowerPolarToRectangular(first, second);
                    break;
            }

            ImportParts(scale, first, second, offset);
        }

        /// <summary>
        /// Returns real and imaginary parts; None and Shift data are converted from polar form, and
        /// Invert data are returned as stored.
        /// </summary>
        public void ExtractAlternate(out SampledScale scale, out double[] first, out double[] second, out double offset)
        {
            ExtractParts(out scale, out first, out second, out offset);

            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                    ScaleConverter.PolarToRectangular(first, second);
                    break;
                case FilterSpec.PhaseMode.Shift:
                    ScaleConverter.DbPolarToRectangular(first, second);
                    break;
            }
        }

        /// <summary>
        /// Writes real and imaginary parts into caller buffers; the scale is copied into the given
        /// object, and the offset is set to the delay.
        /// </summary>
        public void ApplyAlternate(SampledScale scale, double[] first, double[] second, ref double offset)
        {
            ExportParts(first, second);
            offset = Delay;
            Frequencies.CopyTo(scale);

            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                    ScaleConverter.PolarToRectangular(first, second);
                    break;
                case FilterSpec.PhaseMode.Shift:
                    ScaleConverter.DbPolarToRectangular(first, second);
                    break;
            }
        }

        /// <summary>
        /// Takes real and imaginary parts and converts them in place into magnitude/phase (None) or
        /// dB/phase (Shift) before storing them.
        /// </summary>
        public void AssignAlternate(SampledScale scale, double[] first, double[] second, double offset)
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                    ScaleConverter.PolarArraysToMagnitude(VectorMath.Copy(first), VectorMath.Copy(second), first, second);
                    break;
                case FilterSpec.PhaseMode.Shift:
                    ScaleConverter.PolarArraysToDb(VectorMath.Copy(first), VectorMath.Copy(second), first, second);
                    break;
            }

            ImportParts(scale, first, second, offset);
        }

        /// <summary>
        /// Yields dB and phase at the frequency in every mode: None amplitudes are converted to dB,
        /// Invert pairs give dB and complex phase, and Shift values are returned as stored.
        /// </summary>
        public void SampleBoth(double frequency, out double first, out double second)
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                    double amplitude;
                    SamplePair(frequency, out amplitude, out second);

                    first = ScaleConverter.AmplitudeToDb(amplitude);
                    break;
                case FilterSpec.PhaseMode.Invert:
                    double real, imaginary;
                    SamplePair(frequency, out real, out imaginary);

                    first = ScaleConverter.ComplexPowerToDb(real, imaginary);
                    second = ScaleConverter.ComplexPhase(real, imaginary);
                    break;
                default:
                    SamplePair(frequency, out first, out second);
                    break;
            }
        }

        /// <summary>
        /// Like SampleBoth, but returns only the dB level at the frequency.
        /// </summary>
        public double SampleValue(double frequency)
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                    return ScaleConverter.AmplitudeToDb(SampleFirst(frequency));
                case FilterSpec.PhaseMode.Invert:
                    double real, imaginary;
                    SamplePair(frequency, out real, out imaginary);
                    return ScaleConverter.ComplexPowerToDb(real, imaginary);
                default:
                    return SampleFirst(frequency);
            }
        }

        /// <summary>
        /// Returns the largest dB value. For None, converting the largest amplitude gives the same
        /// result as converting every value first, since dB grows with amplitude.
        /// </summary>
        public double GetAverageValue()
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                    return ScaleConverter.AmplitudeToDb(GetFirstAverage());
                case FilterSpec.PhaseMode.Invert:
                    SampledScale scale;
                    double[] first, second;
                    double offset;
                    // Invert data can't be ranked by one stored component, so all bands are
                    // converted to dB and their maximum is taken.
                    ExtractCartesian(out scale, out first, out second, out offset);
                    return VectorMath.Max(first);
                default:
                    return GetFirstAverage();
            }
        }

        /// <summary>
        /// Returns the smallest dB value, by the same scheme as GetAverageValue.
        /// </summary>
        public double GetIntegralValue()
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                    return ScaleConverter.AmplitudeToDb(GetFirstIntegral());
                case FilterSpec.PhaseMode.Invert:
                    SampledScale scale;
                    double[] first, second;
                    double offset;
                    ExtractCartesian(out scale, out first, out second, out offset);
                    return VectorMath.Min(first);
                default:
                    return GetFirstIntegral();
            }
        }

        /// <summary>
        /// Returns linear power at the frequency from any mode; the default branch returns the
        /// stored first value unconverted.
        /// </summary>
        public double ConvertSample(double frequency)
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.Shift:
                    return ScaleConverter.DbToPower(SampleFirst(frequency));
                case FilterSpec.PhaseMode.None:
                    return ScaleConverter.AmplitudeToPower(SampleFirst(frequency));
                case FilterSpec.PhaseMode.Invert:
                    double real, imaginary;
                    SamplePair(frequency, out real, out imaginary);
                    return ScaleConverter.ComplexPower(real, imaginary);
                default:
                    return SampleFirst(frequency);
            }
        }

        /// <summary>
        /// Returns amplitude at the frequency; None amplitudes fall into the default branch and are
        /// returned as stored.
        /// </summary>
        public double ConvertSampleInverse(double frequency)
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.Shift:
                    return ScaleConverter.DbToAmplitude(SampleFirst(frequency));
                case FilterSpec.PhaseMode.Invert:
                    double real, imaginary;
                    SamplePair(frequency, out real, out imaginary);
                    return ScaleConverter.ComplexMagnitude(real, imaginary);
                default:
                    return SampleFirst(frequency);
            }
        }

        /// <summary>
        /// Returns the largest amplitude; Invert data are converted to magnitude over all bands
        /// first.
        /// </summary>
        public double GetAverageInverse()
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.Shift:
                    return ScaleConverter.DbToAmplitude(GetFirstAverage());
                case FilterSpec.PhaseMode.Invert:
                    SampledScale scale;
                    double[] first, second;
                    double offset;
                    ExtractPolar(out scale, out first, out second, out offset);
                    return VectorMath.Max(first);
                default:
                    return GetFirstAverage();
            }
        }

        /// <summary>
        /// Returns the smallest amplitude, by the same scheme as GetAverageInverse.
        /// </summary>
        public double GetIntegralInverse()
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.Shift:
                    return ScaleConverter.DbToAmplitude(GetFirstIntegral());
                case FilterSpec.PhaseMode.Invert:
                    SampledScale scale;
                    double[] first, second;
                    double offset;
                    ExtractPolar(out scale, out first, out second, out offset);
                    return VectorMath.Min(first);
                default:
                    return GetFirstIntegral();
            }
        }

        /// <summary>
        /// Returns the phase at the frequency, not a dB level: the stored second component for None
        /// and Shift, and the complex phase for Invert.
        /// </summary>
        public double SampleDecibelAt(double frequency)
        {
            double real, imaginary;

            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.Invert:
                    SamplePair(frequency, out real, out imaginary);
                    return ScaleConverter.ComplexPhase(real, imaginary);
                default:
                    return SampleSecond(frequency);
            }
        }

        /// <summary>
        /// Returns the largest phase value; Invert data are converted to polar form first.
        /// </summary>
        public double GetAverageAlt()
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.Invert:
                    SampledScale scale;
                    double[] first, second;
                    double offset;
                    ExtractPolar(out scale, out first, out second, out offset);
                    return VectorMath.Max(second);
                default:
                    return GetSecondAverage();
            }
        }

        /// <summary>
        /// Returns the smallest phase value; Invert data are converted to polar form first.
        /// </summary>
        public double GetIntegralAlt()
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.Invert:
                    SampledScale scale;
                    double[] first, second;
                    double offset;
                    ExtractPolar(out scale, out first, out second, out offset);
                    return VectorMath.Min(second);
                default:
                    return GetSecondIntegral();
            }
        }

        /// <summary>
        /// Applies a gain of value dB in every mode: None amplitudes are scaled by the factor,
        /// Invert parts are both scaled so that the phase is unchanged, and Shift adds value to
        /// each stored dB value.
        /// </summary>
        public void SetValue(double value)
        {
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                    format.First.Scale(ScaleConverter.DbToAmplitude(value));
                    break;
                case FilterSpec.PhaseMode.Invert:
                    double factor = ScaleConverter.DbToAmplitude(value);
                    format.First.Scale(factor);
                    format.Second.Scale(factor);
                    break;
                default:
                    format.First.AddOffset(value);
                    break;
            }
        }

        /// <summary>
        /// Changes only the separated delay; the stored component values stay as they are.
        /// </summary>
        public void AddOffset(double offset)
        {
            delay += offset;
        }

        protected void IntegrateRange(double lowFrequency, double highFrequency, FilterSpec.PhaseMode mode, out double value, out double phase)
        {
            // Converts both ends to fractional positions on the scale and rounds them to the bins
            // that hold them; for example, positions 2.3 and 4.6 cover bins 2 to 5.
            double start = frequencies.PositionOfOctave(lowFrequency);
            int firstBin = (int)Math.Round(start);

            double end = frequencies.PositionOfOctave(highFrequency);
            int lastBin = (int)Math.Round(end);

            // weight each bin in this range
            double span = frequencies.FrequencyOfPosition(end) - frequencies.FrequencyOfPosition(start);
            // Weights are shares of the frequency width between the exact ends, so bins that lie
            // fully inside the range and within the scale add up to 1. A zero-width range makes
            // every weight 0/0.
            double sum = 0;
            double binPower = 0;

            for (int bin = firstBin; bin <= lastBin; bin++)
            {
                // Bins outside the scale are skipped, and their share of the range adds nothing,
                // so a range reaching past the scale gives a smaller sum.
                if (bin < 0 || bin >= frequencies.BandCount) continue;

                double lower = frequencies.LowerEdgeFrequency(bin);
                double upper = frequencies.UpperEdgeFrequency(bin);

                // The first and last bins are cut at the exact range ends, so partial bins count
                // only for the part inside the range.
                if (bin == firstBin)
                {
                    lower = frequencies.FrequencyOfPosition(start);
                }
                if (bin == lastBin)
                {
                    upper = frequencies.FrequencyOfPosition(end);
                }

                double weight = (upper - lower) / span;
                double center = frequencies.OctaveOfPosition(bin);

                // Power is sampled at the centre of each bin and summed with its weight, giving a
                // width-weighted mean power over the range.
                binPower = ConvertSample(center);
                sum += weight * binPower;
            }

            // The mode argument, not this object's mode, decides the output: dB for Shift, real
            // and imaginary parts for Invert, and amplitude otherwise. The phase is read once at
            // the arithmetic middle of the two frequencies.
            switch (mode)
            {
                case FilterSpec.PhaseMode.Shift:
                    value = ScaleConverter.PowerToDb(sum);
                    phase = SampleDecibelAt(0.5 * (highFrequency + lowFrequency));
                    break;
                case FilterSpec.PhaseMode.Invert:
                    double centerPhase = SampleDecibelAt(0.5 * (highFrequency + lowFrequency));
                    ScaleConverter.PowerPolarToRectangular(sum, centerPhase, out value, out phase);
                    break;
                default:
                    value = ScaleConverter.PowerToAmplitude(sum);
                    phase = SampleDecibelAt(0.5 * (highFrequency + lowFrequency));
                    break;
            }
        }

        protected void AverageRange(double lowFrequency, double highFrequency, FilterSpec.PhaseMode mode, out double value)
        {
            // Both ends are rounded to bin positions; every bin from first to last gets the same
            // weight, 1/(lastBin - firstBin + 1).
            int firstBin = (int)Math.Round(frequencies.PositionOfOctave(lowFrequency));
            int lastBin = (int)Math.Round(frequencies.PositionOfOctave(highFrequency));

            double sum = 0;

            // weight each bin in this range
            double weight = 1.0 / (lastBin - firstBin + 1);

            for (int bin = firstBin; bin <= lastBin; bin++)
            {
                // Skipped bins outside the scale still count in the divisor, so they act like 0 dB
                // in the mean.
                if (bin < 0 || bin >= frequencies.BandCount) continue;                                            
                // The mean is taken over dB levels, not over power.
                sum += weight * SampleValue(frequencies.OctaveOfPosition(bin));
            }

            // For Shift the mean stays in dB; any other mode turns it into an amplitude.
            switch (mode)
            {
                case FilterSpec.PhaseMode.Shift:
                    value = sum;
                    break;
                default:
                    value = ScaleConverter.DbToAmplitude(sum);
                    break;
            }
        }

        protected void IntegrateCentered(double center, double width, FilterSpec.PhaseMode mode, out double value, out double phase)
        {
            // The range is symmetric in frequency units; a centre of 1000 with a width of 200
            // covers 900 to 1100.
            IntegrateRange(center - 0.5 * width, center + 0.5 * width, mode, out value, out phase);
        }

        public void IntegrateCenteredFirst(double center, double width, out double value, out double phase)
        {
            // Gives dB level and phase.
            IntegrateCentered(center, width, FilterSpec.PhaseMode.Shift, out value, out phase);
        }

        public void IntegrateRangeFirst(double lowFrequency, double highFrequency, out double value, out double phase)
        {
            // Gives dB level and phase for an explicit range.
            IntegrateRange(lowFrequency, highFrequency, FilterSpec.PhaseMode.Shift, out value, out phase);
        }

        public void AverageRangeFirst(double lowFrequency, double highFrequency, out double value)
        {
            // Gives the mean dB level of the range.
            AverageRange(lowFrequency, highFrequency, FilterSpec.PhaseMode.Shift, out value);
        }

        public void IntegrateCenteredSecond(double center, double width, out double value, out double phase)
        {
            // Gives amplitude and phase, since None selects the amplitude output.
            IntegrateCentered(center, width, FilterSpec.PhaseMode.None, out value, out phase);
        }

        /// <summary>
        /// Resample the spectrum with the given resampling method. The result
        /// gets transfered into the spectrum object specified.
        /// </summary>
        /// <param name="method">the resampling method to be used</param>
        /// <param name="parameter">argument of the resampling method</param>
        /// <param name="target">the spectrum object that takes the result. Cannot be this, or null.</param>
        protected void ResampleInto(ResampleMethod method, double parameter, FrequencyResponse2 target)
        {
            // resample the data
            SampledScale targetScale;

            targetScale = target.Frequencies;
            // The cast to OctaveScale runs only after MatchesScale returns true, and throws if the
            // target scale is no OctaveScale. When the scales match and the parameter equals one
            // band step in octaves, a plain copy replaces resampling.
            if (targetScale.MatchesScale(Frequencies) && parameter == 1.0 / (((OctaveScale)targetScale).BandsPerOctave))
            {
                // CopyInto also gives the target this object's format and a duplicate of this
                // scale.
                CopyInto(target);
                return;
            }

            double[] first, second;
            double offset;
            SampledScale sourceScale;

            // Resampling works on dB and phase, whatever the stored mode of either spectrum.
            ExtractCartesian(out sourceScale, out first, out second, out offset);
            
            double[] resampledFirst;
            // The dB level is spline-resampled with the given parameter, while the phase takes the
            // nearest source value; this keeps phase steps from being smoothed across bands.
            ScaleConverter.SplineResample(sourceScale, first, targetScale, parameter, out resampledFirst);

            double[] resampledSecond;
            ScaleConverter.NearestResample(sourceScale, second, targetScale, out resampledSecond);

            // The target keeps its own format and its scale object; AssignCartesian converts the
            // resampled dB and phase into that format.
            target.AssignCartesian(targetScale, resampledFirst, resampledSecond, offset);
        }

        /// <summary>
        /// Resample this spectrum object onto the frequency scale specified.
        /// </summary>
        /// <param name="scale">the scale of the result.</param>
        public void ResampleTo(SampledScale scale)
        {
            // A matching scale leaves the spectrum untouched, and the scale object passed in is
            // not adopted.
            if (scale.MatchesScale(Frequencies))
            {
                return;
            }

            double[] resampledFirst, resampledSecond;
            double[] first, second;
            double offset;
            SampledScale sourceScale;
            ExtractCartesian(out sourceScale, out first, out second, out offset);

            // Spline for the dB level and nearest value for the phase, as in ResampleInto, but
            // without a parameter.
            ScaleConverter.SplineResample(sourceScale, first, scale, out resampledFirst);
            ScaleConverter.NearestResample(sourceScale, second, scale, out resampledSecond);

            // The given scale object becomes this object's scale, and the delay carries over
            // unchanged.
            AssignCartesian(scale, resampledFirst, resampledSecond, offset);
        }
       
        /// <summary>
        /// Resample this spectrum onto the scale of the target and store the result there.
        /// </summary>
        protected void ResampleWith(ResampleMethod method, FrequencyResponse2 target)
        {
            // The duplicate gives the target its own scale instance, so after AssignCartesian it
            // shares no scale object with its previous state.
            SampledScale targetScale = target.Frequencies.Duplicate();
            double[] resampledFirst, resampledSecond, first, second;
            double offset;
            SampledScale sourceScale;

            ExtractCartesian(out sourceScale, out first, out second, out offset);
            // With matching scales the extracted arrays are used directly; they are fresh copies,
            // so the target still doesn't share this object's arrays.
            if (!targetScale.MatchesScale(Frequencies))
            {
                ScaleConverter.SplineResample(sourceScale, first, targetScale, out resampledFirst);
                ScaleConverter.NearestResample(sourceScale, second, targetScale, out resampledSecond);
            }
            else
            {
                resampledFirst = first;
                resampledSecond = second;
            }

            // Only the target's values, scale and delay change; its format stays, so this also
            // converts between modes.
            target.AssignCartesian(targetScale, resampledFirst, resampledSecond, offset);
        }

        /// <summary>
        /// Resamples this spectrum into the target. The first component is taken
        /// as a band level in dB: it is normalized to the width of each band
        /// before resampling and scaled back to the band widths of the target.
        /// </summary>
        /// <param name="target">The spectrum that takes the result.</param>
        protected void ApplyDecibelDifference(FrequencyResponse2 target)
        {
            SampledScale scale;
            double[] first, second;
            double offset;

            // All steps work on a copy, so this spectrum keeps its values.
            FrequencyResponse2 copy = CreateCopy();

            // normalize to the band width (subtraction in dB)
            copy.ExtractCartesian(out scale, out first, out second, out offset);
            // Turns band levels into levels per hertz by subtracting 10·log10 of the band width; a
            // 40 dB level in a 100 Hz band becomes 20 dB per hertz.
            for (int i = 0; i < scale.BandCount; i++)
            {
                first[i] = first[i] - 10 * Math.Log10(
                    scale.UpperEdgeFrequency(i) - scale.LowerEdgeFrequency(i));
            }
            copy.AssignCartesian(scale, first, second, offset);

            // re-sample it
            copy.ResampleWith(ResampleMethod.Linear, target);

            // add back the band width in dB
            target.ExtractCartesian(out scale, out first, out second, out offset);
            // Adds back 10·log10 of the target band widths; the 20 dB per hertz from above becomes
            // about 23 dB in a 200 Hz band.
            for (int i = 0; i < scale.BandCount; i++)
            {
                first[i] = first[i] + 10 * Math.Log10(
                    scale.UpperEdgeFrequency(i) - scale.LowerEdgeFrequency(i));
            }
            target.AssignCartesian(scale, first, second, offset);
        }

        /// <summary>
        /// Resamples this spectrum into the target and adds the band widths
        /// of the target in dB to the first component.
        /// </summary>
        /// <param name="target">The spectrum that takes the result.</param>
        protected void ApplyResampleDecibel(FrequencyResponse2 target)
        {
            // re-sample it
            ResampleWith(ResampleMethod.Linear, target);

            // add back the band width in dB
            SampledScale scale;
            // This spectrum is resampled as it is, so its first component is taken as already
            // being per hertz; only the target band widths are added back.
            double[] first, second;
            double offset;
            // The target is read back in dB after resampling because it may store another mode.
            target.ExtractCartesian(out scale, out first, out second, out offset);
            for (int i = 0; i < scale.BandCount; i++)
            {
                // The scale read here is the target's own, so the widths added are those of the
                // target bands.
                first[i] = first[i] + 10 * Math.Log10(
                    scale.UpperEdgeFrequency(i) - scale.LowerEdgeFrequency(i));
            }

            // and give the result back
            target.AssignCartesian(scale, first, second, offset);
        }

        /// <summary>
        /// Subtracts the source band widths in dB and resamples into the target without adding
        /// widths back, so the target holds per-hertz levels; this object keeps its values, because
        /// only a copy is changed.
        /// </summary>
        protected void ApplyResampleDecibelReverse(FrequencyResponse2 target)
        {
            // normalize to the band width (subtraction in dB)
            FrequencyResponse2 copy = CreateCopy();
            SampledScale scale;
            double[] first, second;
            double offset;
            copy.ExtractCartesian(out scale, out first, out second, out offset);
            for (int i = 0; i < scale.BandCount; i++)
            {
                first[i] = first[i] - 10 * Math.Log10(scale.UpperEdgeFrequency(i) - scale.LowerEdgeFrequency(i));
            }
            copy.AssignCartesian(scale, first, second, offset);
           
            // and re-sample it into the target
            copy.ResampleWith(ResampleMethod.Linear, target);
        }

        public void PlotTo(ResponseCore target)
        {
            SampledScale scale;
            double[] first, second;
            double offset;

            ExtractCartesian(out scale, out first, out second, out offset);

            // Only the scale and the dB level are passed on; the phase and the delay are dropped.
            target.SetNormalized(scale, first);
        }

        /// <summary>
        /// Combines this object with the object given in the parameter.
        /// If the given spectrum does not use the scale of this one, a
        /// resampled copy of it is used.
        /// </summary>
        /// <param name="other">The spectrum to be combined with this one.</param>
        /// <param name="operation">The combination operation to be used, eg add. See documentation of CombineOperation in this class.</param>
        protected void CombineWith(FrequencyResponse2 other, CombineOperation operation)
        {
            SampledScale scale;

            // safety: match the scale
            FrequencyResponse2 source = other;
            // A mismatched scale is handled with a copy of this object, which has this format and
            // scale, and the other spectrum is resampled into it, so the other object stays
            // untouched.
            if (!frequencies.MatchesScale(other.Frequencies))
            {
                source = CreateCopy();
                other.ResampleWith(ResampleMethod.Linear, source);
            }

            double ownDelay, otherDelay;
            double[] ownFirst, ownSecond, otherFirst, otherSecond;

            // This object's stored mode chooses the arithmetic: None and Shift go through dB/phase
            // data, and Invert goes through real/imaginary data.
            switch (format.Mode)
            {
                case FilterSpec.PhaseMode.None:
                case FilterSpec.PhaseMode.Shift:
                    ExtractCartesian(out scale, out ownFirst, out ownSecond, out ownDelay);
                    source.ExtractCartesian(out scale, out otherFirst, out otherSecond, out otherDelay);
                    switch (operation)
                    {
                        case CombineOperation.Sum:
                            double commonDelay = 0;
                            double ownShift = 0;
                            double otherShift = 0;

                            // The smaller delay becomes the common delay, and only the later
                            // spectrum gets a non-zero shift, the difference of the two. With
                            // delays of 2 ms and 5 ms, the common delay is 2 ms and the other is
                            // shifted by 3 ms.
                            if (ownDelay < otherDelay)
                            {
                                commonDelay = ownDelay;
                                otherShift = otherDelay - ownDelay;
                            }
                            else
                            {
                                commonDelay = otherDelay;
                                ownShift = ownDelay - otherDelay;
                            }

                            // Both rotation arrays start from the band centre frequencies of this
                            // scale and are built from 2π times each shift.
                            double[] ownRotation = frequencies.GetCenterFrequencies();
                            double[] otherRotation = new double[ownRotation.Length];
                            ownRotation.CopyTo(otherRotation, 0);

                            FourierFacade.Transform(2.0 * Math.PI * ownShift, ownRotation);
                            FourierFacade.InverseTransform(ownRotation, ownSecond);

                            FourierFacade.Transform(2.0 * Math.PI * otherShift, otherRotation);
                            FourierFacade.InverseTransform(otherRotation, otherSecond);

                            // The levels are converted from dB to amplitude before combining and
                            // back to dB afterwards, so the combination works on linear values.
                            ScaleConverter.DbToAmplitude(ownFirst);
                            ScaleConverter.DbToAmplitude(otherFirst);
                            FourierFacade.Transform(otherFirst, otherSecond, ownFirst, ownSecond);
                            ScaleConverter.AmplitudeToDb(ownFirst);

                            ownDelay = commonDelay;
                            break;
                        case CombineOperation.Multiply:
                            FourierFacade.Normalize(otherFirst, ownFirst);
                            FourierFacade.Normalize(otherSecond, ownSecond);
                            // For multiplication the delays add.
                            ownDelay += otherDelay;
                            break;
                        case CombineOperation.Divide:
                            FourierFacade.InverseTransform(otherFirst, ownFirst);
                            FourierFacade.InverseTransform(otherSecond, ownSecond);
                            // For division the other delay is subtracted.
                            ownDelay -= otherDelay;
                            break;
                    }
                    // The result is converted from dB/phase back into the stored mode, with this
                    // object's own scale.
                    AssignCartesian(frequencies, ownFirst, ownSecond, ownDelay);
                    break;
                case FilterSpec.PhaseMode.Invert:
                    // In Invert mode both spectra are taken as real and imaginary parts.
                    ExtractAlternate(out scale, out ownFirst, out ownSecond, out ownDelay);
                    source.ExtractAlternate(out scale, out otherFirst, out otherSecond, out otherDelay);
                    switch (operation)
                    {
                        case CombineOperation.Sum:
                            double[] rotation = frequencies.GetCenterFrequencies();
                            double[] unit = new double[rotation.Length];
                            double commonDelay = 0;
                            // The spectrum with the larger delay gets the difference as a phase
                            // rotation built from a unit vector and the centre frequencies, so
                            // both sides refer to the smaller delay before adding.
                            if (ownDelay < otherDelay)
                            {
                                commonDelay = ownDelay;
                                double otherShift = otherDelay - ownDelay;
                                FourierFacade.Transform(-2.0 * Math.PI * otherShift, rotation);
                                VectorMath.AddConstant(unit, 1);
                                VectorMath.ApplyPhaseRotation(unit, rotation);
                                VectorMath.ComplexMultiply(otherFirst, otherSecond, unit, rotation);
                            }
                            else
                            {
                                commonDelay = otherDelay;
                                double ownShift = ownDelay - otherDelay;
                                FourierFacade.Transform(-2.0 * Math.PI * ownShift, rotation);
                                VectorMath.AddConstant(unit, 1);
                                VectorMath.ApplyPhaseRotation(unit, rotation);
                                VectorMath.ComplexMultiply(ownFirst, ownSecond, unit, rotation);
                            }
                            // After alignment the sum is a plain addition of real and imaginary
                            // parts, which lets opposite phases cancel.
                            VectorMath.AddVectors(ownFirst, otherFirst);
                            VectorMath.AddVectors(ownSecond, otherSecond);
                            ownDelay = commonDelay;
                            break;
                        case CombineOperation.Multiply:
                            VectorMath.ComplexMultiply(ownFirst, ownSecond, otherFirst, otherSecond);
                            ownDelay += otherDelay;
                            break;
                        case CombineOperation.Divide:
                            VectorMath.ConvolveSpectra(ownFirst, ownSecond, otherFirst, otherSecond);
                            ownDelay -= otherDelay;
                            break;
                    }
                    // The combined parts go back through AssignAlternate, with the delay set as
                    // the chosen operation requires.
                    AssignAlternate(frequencies, ownFirst, ownSecond, ownDelay);
                    break;
                default:
                    // Any other mode leaves this spectrum unchanged.
                    return;
            }
        }

        /// <summary>
        /// Coherently sums the set of spectra given into the target spectrum,
        /// on the given frequency scale.
        /// </summary>
        /// <param name="spectra">an array of input spectra, at least one spectrum</param>
        /// <param name="factors">spectra multiplied into each input spectrum, or null</param>
        /// <param name="gains">a gain per input spectrum, or null</param>
        /// <param name="mode">data format of the combination</param>
        /// <param name="scale">frequency scale of the result</param>
        /// <param name="target">the spectrum that takes the result</param>
        public static void Combine(FrequencyResponse2[] spectra, FrequencyResponse2[,] factors, double[] gains,
            FilterSpec.PhaseMode mode, SampledScale scale, FrequencyResponse2 target)
        {
            // Always uses Sum, so an Invert mode takes the coherent path of CombineAll.
            CombineAll(spectra, factors, gains, CombineOperation.Sum, mode, scale, target);
        }

        public static void CombineArray(FrequencyResponse2[] spectra, FrequencyResponse2[] factors, FilterSpec.PhaseMode mode,
            SampledScale scale, FrequencyResponse2 target)
        {
            // Each spectrum gets at most one factor: the list becomes a table with one column, and
            // no gains are passed.
            FrequencyResponse2[,] factorTable = null;
            if (factors != null)
            {
                factorTable = new FrequencyResponse2[factors.Length, 1];
                for (int i = 0; i < factors.Length; i++)
                {
                    factorTable[i, 0] = factors[i];
                }
            }
            CombineAll(spectra, factorTable, null, CombineOperation.Sum, mode, scale, target);
        }

        protected static void CombineAll(FrequencyResponse2[] spectra, FrequencyResponse2[,] factors, double[] gains,
            CombineOperation operation, FilterSpec.PhaseMode mode, SampledScale scale, FrequencyResponse2 target)
        {
            // An empty array leaves the target unchanged.
            if (spectra.Length == 0) return;
           
            // Every case except an Invert-mode Sum combines the spectra pairwise into the target,
            // one after another.
            if (mode != FilterSpec.PhaseMode.Invert || operation != CombineOperation.Sum) 
            {
                // I) Simple case: combine the spectra one by one into the target
                if (spectra[0] != target)
                {
                    // The target keeps its own format and takes the values of the first spectrum;
                    // this is skipped when the first spectrum is the target itself.
                    spectra[0].ConvertTo(target);
                }

                // The target is put on the requested scale before the others are combined into it;
                // CombineWith resamples any spectrum whose scale differs.
                target.ResampleTo(scale);
                for (int i = 1; i < spectra.Length; i++)
                {
                    target.CombineWith(spectra[i], operation);
                }
            }
            else
            {
                // II) Coherent sum of all spectra, aligned to the smallest delay.
                //     All target frequency bin values are produced together.

                FrequencyResponse2[] aligned = new FrequencyResponse2[spectra.Length];
                FrequencyResponse2[,] alignedFactors = null;
                double minDelay = 0;
                double[] delays = new double[spectra.Length];

                // Factors are used only when the table has one row per spectrum; otherwise all
                // factors are ignored.
                if (factors != null && factors.GetLength(0) == spectra.Length) 
                {
                    alignedFactors = new FrequencyResponse2[factors.GetLength(0), factors.GetLength(1)];
                }

                // A gain array of the wrong length is dropped entirely, rather than applied in
                // part.
                if (gains != null && gains.Length != spectra.Length) 
                {
                    gains = null;
                }

                for (int i = 0; i < spectra.Length; i++) 
                {
                    aligned[i] = spectra[i];
                    // A spectrum on another scale is resampled into a copy of the target, so it
                    // takes the target's format and the requested scale, and the input object
                    // stays untouched.
                    if (!scale.MatchesScale(spectra[i].Frequencies))
                    {
                        // The resampled copy takes the target's format and the requested scale.
                        aligned[i] = target.CreateCopy();
                        aligned[i].ResampleTo(scale.Duplicate());
                        spectra[i].ResampleWith(ResampleMethod.Linear, aligned[i]);
                    }

                    // A spectrum's total delay is its own delay plus the delays of all its
                    // factors, because multiplying spectra adds their delays.
                    delays[i] = aligned[i].Delay;

                    if (alignedFactors != null) 
                    {
                        for (int j = 0; j < factors.GetLength(1); j++) 
                        {
                            alignedFactors[i, j] = factors[i, j];
                            if (!scale.MatchesScale(factors[i, j].Frequencies))
                            {
                                alignedFactors[i, j] = target.CreateCopy();
                                alignedFactors[i, j].ResampleTo(scale.Duplicate());
                                factors[i, j].ResampleWith(ResampleMethod.Linear, alignedFactors[i, j]);
                            }
                            delays[i] += alignedFactors[i, j].Delay;
                        }
                    }

                    // Tracks the smallest total delay; the first spectrum sets the start value.
                    if (i == 0 || minDelay > delays[i]) 
                    {
                        minDelay = delays[i];
                    }
                }

                // Delays become relative to the smallest, so none is negative; totals of 3, 1 and
                // 4 ms become 2, 0 and 3 ms.
                for (int i = 0; i < delays.Length; i++) 
                {
                    delays[i] = delays[i] - minDelay;
                }

                double[] centers = scale.GetCenterFrequencies();
                double[] sumFirst = null;
                double[] sumSecond = null;
                double[] first = null;
                double[] second = null;
                double[] factorFirst = null;
                double[] factorSecond = null;
                SampledScale partScale = null;

                if (aligned.Length != 0) 
                {
                    // All aligned spectra are on the same scale, so one set of buffers sized from
                    // the first serves every spectrum.
                    partScale = aligned[0].Frequencies.Duplicate();
                    first = new double[aligned[0].Frequencies.BandCount];
                    second = new double[aligned[0].Frequencies.BandCount];
                    factorFirst = new double[aligned[0].Frequencies.BandCount];
                    factorSecond = new double[aligned[0].Frequencies.BandCount];
                }

                for (int i = 0; i < aligned.Length; i++) 
                {
                    double partDelay = 0;
                    // The shared buffers are overwritten for each spectrum; partDelay is also
                    // overwritten, which is harmless since the delays were collected above.
                    aligned[i].ApplyAlternate(partScale, first, second, ref partDelay);

                    if (alignedFactors != null) 
                    {
                        for (int j = 0; j < alignedFactors.GetLength(1); j++)
                        {
                            alignedFactors[i, j].ApplyAlternate(partScale, factorFirst, factorSecond, ref partDelay);
                            // Each factor is multiplied into the spectrum's real and imaginary
                            // parts, one factor after another.
                            VectorMath.ComplexMultiply(first, second, factorFirst, factorSecond);
                        }
                    }

                    if (gains != null) 
                    {
                        VectorMath.ScaleBoth(first, second, gains[i]);
                    }

                    // Only spectra with a later delay than the smallest are rotated, by their
                    // relative delay at the band centres, so all sum with the same time reference.
                    if (delays[i] != 0) 
                    {
                        VectorMath.ApplyPhaseFilter(first, second, centers, -delays[i]);
                    }

                    // The first result is copied, because the shared buffers are overwritten by
                    // the next spectrum.
                    if (i == 0) 
                    {
                        sumFirst = VectorMath.Copy(first);
                        sumSecond = VectorMath.Copy(second);
                    }
                    else 
                    {
                        VectorMath.AddPairs(sumFirst, sumSecond, first, second);
                    }
                }

                // The smallest delay is stored as the result's delay, and the sum is converted
                // into the target's own format.
                target.AssignAlternate(scale, sumFirst, sumSecond, minDelay);
            }
        }

        /// <summary>
        /// Places this object first and uses it as the target, so the others are combined into it.
        /// </summary>
        protected void CombineWithSelf(FrequencyResponse2[] others, CombineOperation operation)
        {
            FrequencyResponse2[] all = new FrequencyResponse2[others.Length + 1];
            all[0] = this;
            for (int i = 1; i < all.Length; i++) 
            {
                all[i] = others[i - 1];
            }
            // A duplicate of the own scale is passed so that this spectrum needs no resampling and
            // keeps its own scale object apart from the new one.
            CombineAll(all, null, null, operation, format.Mode, frequencies.Duplicate(), this);
        }

        /// <summary>
        /// Writes this object as a length-prefixed block.
        /// </summary>
        /// <param name="writer">Destination writer.</param>
        public void Write(IBinaryWriter writer)
        {
            // start the length-prefixed block
            BlockLengthPatcher block = new BlockLengthPatcher(writer);
            // BlockLengthPatcher opens the block here and writes its length at EndBlock, after the
            // contents are known.
            block.BeginBlock();
            // add the version number (0)
            short version = 0;
            writer.WriteInt16(version);
            // add a flag (0)
            short flags = 0;
            writer.WriteInt16(flags);
            // Read expects exactly this order: version, flags, scale, format, delay.
            frequencies.Write(writer);
            format.Write(writer);
            writer.WriteDouble(delay);
            block.EndBlock();
        }

        /// <summary>
        /// Reads this object from a length-prefixed block.
        /// </summary>
        /// <param name="reader">Source reader.</param>
        /// <returns>0 on success, -1 on failure.</returns>
        public int Read(IBinaryReader reader)
        {
            // read the block length
            long start = reader.GetPosition();
            // A length of zero or less returns failure without moving the reader back.
            int length = reader.ReadInt32();
            if (length <= 0)
            {
                return -1;
            }
            // check the version number (0)
            short version = reader.ReadInt16();
            // Only version 0 is accepted; any other version skips the whole block and returns -1.
            if (version < 0 || version > 0)
            {
                reader.SetPosition(start + length);
                return -1;
            }
            // the contents are read only for a non-negative flag
            short flags = reader.ReadInt16();
            // A negative flag skips the contents but still returns success. The scale and format
            // are read into the existing objects, so both must already be set.
            if (flags >= 0)
            {
                if (frequencies.Read(reader) != 0)
                {
                    reader.SetPosition(start + length);
                    return -1;
                }
                if (format.Read(reader) != 0)
                {
                    reader.SetPosition(start + length);
                    return -1;
                }
                delay = reader.ReadDouble();
            }
            // Seeks to the end of the block even after a successful read, so any trailing data in
            // the block is skipped.
            reader.SetPosition(start + length); 

            // all done
            return 0;
        }

        object IObjectProvider.GetObject()
        {
            // Every request yields a new copy, so the caller can't change this spectrum through
            // the object it gets.
            return CreateCopy();
        }

        /// <summary>
        /// Selects how CombineWith and CombineAll merge spectra; only Sum in Invert mode takes the
        /// coherent multi-spectrum path of CombineAll.
        /// </summary>
        protected enum CombineOperation
        {
            /// <summary>
            /// Coherent summation of the spectra, which produces correct nulls
            /// when one is phase inverted. The spectra are aligned to the
            /// smallest delay before summing.
            /// </summary>
            Sum=0,
            
            /// <summary>
            /// Multiplies the spectra; the delays are added.
            /// </summary>
            Multiply=1,

            /// <summary>
            /// Divides this spectrum by the other; the delays are subtracted.
            /// </summary>
            Divide=2,
        }

        /// <summary>
        /// Linear is the only value, and every call made in this class passes it.
        /// </summary>
        protected enum ResampleMethod
        {                        
            Linear=0,
        }
    }
}
