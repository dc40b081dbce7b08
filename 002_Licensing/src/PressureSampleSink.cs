/*
 * An agent that sets a sized object's width and height from the total power, in dB, of two
 * spectra. It listens to an observed object and to the width and height signal buffers, and on
 * each update reads the first spectrum of each buffer. ComputeLevel treats that spectrum as
 * filtered, takes each point's Value as a magnitude, and builds the band scale from its
 * frequencies. It then returns the peak filter's total power in dB.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal class PressureSampleSink : Agents.Agent
    {
        private readonly ProcessorArrays.SignalBuffer widthSettings;

        private readonly ProcessorArrays.SignalBuffer heightSettings;

        private readonly SizedObject sizedObject;

        private ObservedDataObject observedObject;

        public PressureSampleSink(ObservedDataObject observed, ProcessorArrays.SignalBuffer widthSource, ProcessorArrays.SignalBuffer heightSource, SizedObject target) : base(target)
        {
            observedObject = observed;
            heightSettings = heightSource;
            widthSettings = widthSource;
            sizedObject = target;
            // All three sources are added before the scheduler is initialised.
            AddSource(observedObject);
            AddSource(heightSettings);
            AddSource(widthSettings);
            InitializeScheduler();
        }

        /// <summary>
        /// Nothing owned here needs releasing on termination.
        /// </summary>
        protected override void Terminate()
        {
        }

        /// <summary>
        /// The CanStart call opens the update; a successful update ends with Pause and any exception
        /// ends with Reset, and the exception is not rethrown.
        /// </summary>
        protected override void UpdateSink(IList<Agents.IWorkItem> components)
        {
            sizedObject.CanStart();
            try
            {
                // Width is set before height, so a failure while computing the height leaves the
                // new width in place when Reset runs.
                sizedObject.Width = ComputeLevel(widthSettings.Values[0]);
                sizedObject.Height = ComputeLevel(heightSettings.Values[0]);
                sizedObject.Pause();
            }
            catch
            {
                sizedObject.Reset();
            }
        }

        private static double ComputeLevel(s4si.ComplexSignal spectrum)
        {
            // The cast throws InvalidCastException for any other signal type; UpdateSink's catch
            // then resets the object.
            s4si.FilteredSpectrum filtered = (s4si.FilteredSpectrum)spectrum;
            double[] magnitudes = new double[filtered.Length];
            for (int i = 0; i < magnitudes.Length; i++)
            {
                magnitudes[i] = filtered[i].Value;
            }
            s3.SampledScale resolution = s3.BandSpacing.ToBandSpec(filtered.Frequencies);
            s3.AdditivePeakFilter transform = new s3.AdditivePeakFilter(resolution);
            transform.SetNormalized(resolution, magnitudes);
            return transform.TotalPowerDb();
        }
    }
}
