namespace s3
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using SA = System.Array;
    using T = System.Type;
    using RT = System.Runtime.Serialization;

    /// <summary>
    /// Scalar and in-place array conversions between dB, amplitude and power. In dB, amplitude uses
    /// 20*log10 and power uses 10*log10; for example, 6 dB is about amplitude 2.0 and power 4.0.
    /// </summary>
    public class ScaleConverter
    {

        /// <summary>
        /// Converts a level in dB to an amplitude.
        /// </summary>
        public static double DbToAmplitude(double level)
        {
            double amplitude = (System.Math.Pow(10.0, (level * 0.05)));
            return amplitude;
        }

        /// <summary>
        /// Converts levels in dB to amplitudes in place.
        /// </summary>
        public static void DbToAmplitude(double[] levels)
        {
            // Computes 10^(0.05*level) as exp(level*0.05*ln10): first the scaling, then the
            // exponential.
            FourierFacade.Transform((0.05 * System.Math.Log(10.0)), levels);
            FourierFacade.Transform(levels);
        }

        /// <summary>
        /// Converts a level in dB to a power.
        /// </summary>
        public static double DbToPower(double level)
        {
            double power = (System.Math.Pow(10.0, (level * 0.1)));
            return power;
        }

        /// <summary>
        /// Converts levels in dB to powers in place.
        /// </summary>
        public static void DbToPower(double[] levels)
        {
            FourierFacade.Transform((0.1 * System.Math.Log(10.0)), levels);
            FourierFacade.Transform(levels);
        }

        /// <summary>
        /// Converts an amplitude to a level in dB.
        /// </summary>
        public static double AmplitudeToDb(double amplitude)
        {
            double level = (20.0 * System.Math.Log10(amplitude));
            return level;
        }

        /// <summary>
        /// Converts amplitudes to levels in dB in place.
        /// </summary>
        public static void AmplitudeToDb(double[] amplitudes)
        {
            // The array is modified in place; a natural log followed by a factor of 20/ln10 gives
            // 20*log10.
            FourierFacade.InverseTransform(amplitudes);
            FourierFacade.Transform((20.0 
                        / System.Math.Log(10.0)), amplitudes);
        }

        /// <summary>
        /// Converts a power to a level in dB.
        /// </summary>
        public static double PowerToDb(double power)
        {
            double level = (10.0 * System.Math.Log10(power));
            return level;
        }

        /// <summary>
        /// Converts powers to levels in dB in place.
        /// </summary>
        public static void PowerToDb(double[] powers)
        {
            FourierFacade.InverseTransform(powers);
            FourierFacade.Transform((10.0 
                        / System.Math.Log(10.0)), powers);
        }

        /// <summary>
        /// Converts a power value to a linear value
        /// </summary>
        public static double PowerToAmplitude(double power)
        {
            double amplitude = System.Math.Sqrt(power);
            return amplitude;
        }

        /// <summary>
        /// Converts the power vector to a linear vector
        /// </summary>
        public static void PowerToAmplitude(double[] powers)
        {
            FourierFacade.Shift(powers);
        }

        /// <summary>
        /// Converts a linear value to power value
        /// </summary>
        public static double AmplitudeToPower(double amplitude)
        {
            double power = (amplitude * amplitude);
            return power;
        }

        /// <summary>
        /// Converts the linear vector to a power vector
        /// </summary>
        public static void AmplitudeToPower(double[] amplitudes)
        {
            FourierFacade.Normalize(amplitudes);
        }

        /// <summary>
        /// Converts a level in dB and an angle to I and Q
        /// </summary>
        public static void DbPolarToRectangular(double level, double angle, out double inPhase, out double quadrature)
        {
            double amplitude = DbToAmplitude(level);
            inPhase = (amplitude 
                        * System.Math.Cos(angle));
            quadrature = (amplitude 
                        * System.Math.Sin(angle));
        }

        /// <summary>
        /// Converts from dB and angle to I and Q vectors
        /// </summary>
        public static void DbPolarToRectangular(double[] levels, double[] angles, out double[] inPhase, out double[] quadrature)
        {
            // Copy levels.
            double[] amplitudes = VectorMath.Copy(levels);

            // Convert to linear.
            DbToAmplitude(amplitudes);

            // Multiply.
            FourierFacade.Transform(amplitudes, angles, out inPhase, out quadrature);
        }

        /// <summary>
        /// Converts from levels in dB and angles to I and Q
        /// </summary>
        public static void DbPolarToRectangular(double[] levels, double[] angles)
        {
            // Convert to linear.
            DbToAmplitude(levels);

            // Multiply.
            VectorMath.ApplyPhaseRotation(levels, angles);
        }

        /// <summary>
        /// Converts from power and angle to I and Q
        /// </summary>
        public static void PowerPolarToRectangular(double power, double angle, out double inPhase, out double quadrature)
        {
            double amplitude = PowerToAmplitude(power);
            inPhase = (amplitude 
                        * System.Math.Cos(angle));
            quadrature = (amplitude 
                        * System.Math.Sin(angle));
        }

        /// <summary>
        /// Converts from power and angle vectors to I and Q
        /// </summary>
        public static void PowerPolarToRectangular(double[] powers, double[] angles, out double[] inPhase, out double[] quadrature)
        {
            double[] amplitudes = VectorMath.Copy(powers);
            PowerToAmplitude(amplitudes);
            FourierFacade.Transform(amplitudes, angles, out inPhase, out quadrature);
        }

        /// <summary>
        /// Converts from power and angle vectors to I and Q
        /// </summary>
        public static void PowerPolarToRectangular(double[] powers, double[] angles)
        {
            PowerToAmplitude(powers);
            VectorMath.ApplyPhaseRotation(powers, angles);
        }

        /// <summary>
        /// Converts from amp and angle to I and Q
        /// </summary>
        public static void PolarToRectangular(double amplitude, double angle, out double inPhase, out double quadrature)
        {
            inPhase = (amplitude 
                        * System.Math.Cos(angle));
            quadrature = (amplitude 
                        * System.Math.Sin(angle));
        }

        /// <summary>
        /// Converts from amp and angle to I and Q
        /// </summary>
        public static void PolarToRectangular(double[] amplitudes, double[] angles, out double[] inPhase, out double[] quadrature)
        {
            FourierFacade.Transform(amplitudes, angles, out inPhase, out quadrature);
        }

        /// <summary>
        /// Converts from amp and angle to I and Q
        /// </summary>
        public static void PolarToRectangular(double[] amplitudes, double[] angles)
        {
            VectorMath.ApplyPhaseRotation(amplitudes, angles);
        }

        /// <summary>
        /// Computes the power in dB of a complex number
        /// </summary>
        public static double ComplexPowerToDb(double real, double imaginary)
        {

            // Do conversion - P = abs(Amp)^2. 
            return ScaleConverter.PowerToDb(((real * real) 
                            + (imaginary * imaginary)));
        }

        /// <summary>
        /// Computes the power of a complex number
        /// </summary>
        public static double ComplexPower(double real, double imaginary)
        {

            // Do conversion - P = abs(Amp)^2. 
            return ((real * real) 
                        + (imaginary * imaginary));
        }

        /// <summary>
        /// Computes the magnitude of a complex number
        /// </summary>
        public static double ComplexMagnitude(double real, double imaginary)
        {

            double magnitude = System.Math.Sqrt(((real * real) 
                            + (imaginary * imaginary)));
            return magnitude;
        }

        /// <summary>
        /// Converts from I and Q co-ordinates to angle
        /// </summary>
        public static double ComplexPhase(double real, double imaginary)
        {

            // Handles zero components before dividing, so exactly 0/0 yields pi/2.
            if ((real == 0))
            {
                if ((imaginary < 0))
                    return (-(System.Math.PI) 
                                / 2.0);
                return ((System.Math.PI) 
                            / 2.0);
            }
            if ((imaginary == 0))
            {
                if ((real < 0))
                    return System.Math.PI;
                return 0;
            }
            if ((real > 0))
                return System.Math.Atan((imaginary / real));
            // Atan returns only -pi/2..pi/2, so a negative real part is moved into the left
            // half-plane. The result lies in -pi..pi.
            if ((imaginary > 0))
                return (System.Math.PI 
                            + System.Math.Atan((imaginary / real)));
            return (-(System.Math.PI) 
                        + System.Math.Atan((imaginary / real)));
        }

        /// <summary>
        /// Computes levels in dB from I and Q
        /// </summary>
        public static void PolarArraysToDb(double[] inPhase, double[] quadrature, double[] magnitudes, double[] angles)
        {
            FourierFacade.InverseTransform(inPhase, quadrature, magnitudes, angles);
            AmplitudeToDb(magnitudes);
        }

        /// <summary>
        /// Computes power from I and Q
        /// </summary>
        public static void PolarArraysToPower(double[] inPhase, double[] quadrature, double[] magnitudes, double[] angles)
        {
            FourierFacade.InverseTransform(inPhase, quadrature, magnitudes, angles);
            AmplitudeToPower(magnitudes);
        }

        /// <summary>
        /// Computes magnitude from I and Q
        /// </summary>
        public static void PolarArraysToMagnitude(double[] inPhase, double[] quadrature, double[] magnitudes, double[] angles)
        {
            FourierFacade.InverseTransform(inPhase, quadrature, magnitudes, angles);
        }

        /// <summary>
        /// Converts power or voltage between two grids.
        /// </summary>
        public static void SplineResample(SampledScale source, double[] values, SampledScale target, double bandwidth, out double[] result)
        {
            // Copy frequency as double array.
            double[] positions = new double[source.BandCount];
            for (int band = 0; (band < source.BandCount); band = (band + 1))
            {
                positions[band] = source.OctaveOfPosition(((double)(band)));
            }

            // Slope at first and last points.
            double startSlope;
            // The end slopes are finite differences scaled by bands per octave, which gives dB per
            // octave. The source must be an OctaveScale with at least two bands.
            startSlope = ((values[1] - values[0]) * ((OctaveScale)(source)).BandsPerOctave);
            double endSlope;
            endSlope = ((values[(source.BandCount - 1)] - values[(source.BandCount - 2)]) * ((OctaveScale)(source)).BandsPerOctave);

            // Create cubic spline.
            CubicSpline spline = new CubicSpline(source.BandCount, ref positions, ref values, startSlope, endSlope, -2.0E+02, 2.0E+02);

            // Create interpolator for this spline.
            SplineTransform interpolator = new SplineTransform(spline, 10.0, 0.1, 0.001, 2.0);

            // Do interpolation for each new frequency.
            double[] targetCenters;
            targetCenters = target.GetCenterFrequencies();
            double[] sourceCenters;
            sourceCenters = source.GetCenterFrequencies();
            result = new double[target.BandCount];
            for (int band = 0; (band < target.BandCount); band = (band + 1))
            {
                double lower = 0;
                lower = OctaveScale.OctaveToHz((target.OctaveOfPosition(((double)(band))) 
                                - (0.5 * bandwidth)));
                double upper = 0;
                upper = OctaveScale.OctaveToHz((target.OctaveOfPosition(((double)(band))) 
                                + (0.5 * bandwidth)));
                result[band] = PiecewiseIntegrator.Average(((IScalarFunction)(interpolator)), sourceCenters, lower, upper);
            }

            // Convert to dB.
            PowerToDb(result);
        }

        /// <summary>
        /// Converts power or voltage between two grids.
        /// </summary>
        public static void SplineResample(SampledScale source, double[] values, SampledScale target, out double[] result)
        {
            // Copy frequency as double array.
            double[] positions = new double[source.BandCount];
            for (int band = 0; (band < source.BandCount); band = (band + 1))
            {
                positions[band] = source.OctaveOfPosition(((double)(band)));
            }

            // Slope at first and last points.
            double startSlope;
            startSlope = ((values[1] - values[0]) * ((OctaveScale)(source)).BandsPerOctave);
            double endSlope;
            endSlope = ((values[(source.BandCount - 1)] - values[(source.BandCount - 2)]) * ((OctaveScale)(source)).BandsPerOctave);

            // Create cubic spline.
            CubicSpline spline = new CubicSpline(source.BandCount, ref positions, ref values, startSlope, endSlope, -2.0E+02, 2.0E+02);

            // Create interpolator for this spline.
            SplineTransform interpolator = new SplineTransform(spline, 10.0, 0.1, 0.001, 2.0);

            // Do interpolation for each new frequency.
            double[] targetEdges;
            targetEdges = target.GetEdgeFrequencies();
            double[] sourceCenters;
            sourceCenters = source.GetCenterFrequencies();
            result = new double[target.BandCount];
            PiecewiseIntegrator.IntegrateMeans(((IVectorTransform)(interpolator)), sourceCenters, targetEdges, result);

            // Convert to dB.
            PowerToDb(result);
        }

        /// <summary>
        /// Resamples by rounding to the nearest band.
        /// </summary>
        public static void NearestResample(SampledScale source, double[] values, SampledScale target, out double[] result)
        {
            result = new double[target.BandCount];
            for (int band = 0; (band < target.BandCount); band = (band + 1))
            {
                // Positions are rounded to the nearest source band and clamped to the array, so
                // targets beyond the source range repeat the edge value.
                int index = ((int)(System.Math.Round(target.ConvertTo(((double)(band)), ((OctaveScale)(source))))));
                if ((index < 0))
                {
                    index = 0;
                }
                else
                {
                    if ((index > (values.Length - 1)))
                        index = (values.Length - 1);
                }
                result[band] = values[index];
            }
        }

        /// <summary>
        /// Runs the conversion functions on known data.
        /// </summary>
        public static void Demo()
        {
            // Create some known data.
            double[] amplitudes = new double[] {
                    1.0, -2.0, 3.0, 6.0, 12.0};
            double[] powers = new double[] {
                    1.0, 4.0, 9.0, 36.0, 144.0};

            // Create a copy of the data then convert to power.
            double[] convertedPowers = new double[amplitudes.Length];
            amplitudes.CopyTo(((System.Array)(convertedPowers)), 0);
            AmplitudeToPower(convertedPowers);

            // Create a copy of the data then convert to amplitude.
            double[] convertedAmplitudes = new double[powers.Length];
            powers.CopyTo(((System.Array)(convertedAmplitudes)), 0);
            PowerToAmplitude(convertedAmplitudes);
        }

        public ScaleConverter()
        {
        }
    }
}
