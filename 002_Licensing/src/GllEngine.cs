// Stands in for the acoustic engine of the vendor's GLL library, which computes what a loudspeaker
// element radiates from the measured data a GLL file carries (no registry serves it, and the GLL
// stand-in in stubs/GllReader carries no such data). Each element is taken as an omnidirectional point
// source at its place, at its level at 1 m through the filters its input configuration sets on the input:
// spreading loss 20·log10(r), the air's absorption over the path, and the run time r / c.
using System;
using System.Linq;
using s3;
using s4sogll;

namespace Licensing
{
    internal static class GllEngine
    {
        /// <summary>
        /// The response of element <paramref name="element"/> at <paramref name="point"/> (in the engine's axes,
        /// which map a project point (x, y, z) to (y, -x, z), as the source's placement is written), on the bands
        /// of <paramref name="scale"/>; the element stands at its place turned by the placement's orientation as the views
        /// turn its frame (in the program's axes) and moved by the placement's position.
        /// </summary>
        public static void Radiate(this Channel channel, int element, int input, Point3D point, AirMedium air, bool passive, SampledScale scale, out FrequencyResponse response, out double delay)
        {
            TimedSample sample = channel.Definition.Elements[element];
            s4sogll.SourcePlacement placement = channel.Definition.Placement ?? new s4sogll.SourcePlacement();
            global::Geometry.Vector3 turned = placement.Orientation.ToFrame().RotateFrameCcw().Offset(sample.Position.ToRotatedVector());
            Point3D place = placement.Position + new Point3D(turned.Y, -turned.X, turned.Z);
            double distance = Math.Max((point - place).Length, 0.01);
            double[] magnitudes = Filters(sample, input, scale);
            double[] phases = new double[scale.BandCount];
            for (int band = 0; band < magnitudes.Length; band++)
            {
                double absorption = AtmosphereState.ComputeAbsorption(1d, air.Temperature, air.Pressure, air.Humidity, scale.FrequencyOfBand(band));
                magnitudes[band] += sample.Level - 20d * Math.Log10(distance) - absorption * distance;
            }
            response = new FrequencyResponse(scale);
            response.Set(scale, magnitudes, phases, 0d);
            delay = distance / air.SoundSpeed;
        }

        /// <summary>
        /// The level (dB) on the bands of <paramref name="scale"/> of the filters that the element's input configuration
        /// sets on its input <paramref name="input"/>, each band read at the filter's nearest frequency.
        /// </summary>
        private static double[] Filters(TimedSample sample, int input, SampledScale scale)
        {
            double[] levels = new double[scale.BandCount];
            foreach (Signals.TransferFunction filter in sample.FilterBank.Sets.Where(set => set.Routing.Targets.Contains(sample.Definition.Outputs[input]) && set.Filter.Selected != null).SelectMany(set => set.Filter.Selected.TransferFunctions.Values))
            {
                for (int band = 0, index = 0; band < levels.Length; band++)
                {
                    double frequency = scale.FrequencyOfBand(band);
                    while (index + 1 < filter.Context.Count && Math.Abs(filter.Context[index + 1] - frequency) <= Math.Abs(filter.Context[index] - frequency))
                        index++;
                    levels[band] += 20d * Math.Log10(filter[index].Magnitude);
                }
            }
            return levels;
        }

        /// <summary>
        /// What element <paramref name="element"/> makes of the input spectrum: its transfer (its level in every
        /// band) and the output levels; no delay, and the apex is the highest output level.
        /// </summary>
        public static void Transfer(this Channel channel, int element, int[] inputs, bool passive, SampledScale scale, eaba.SpectrumContext input, out AdditivePeakFilter transfer, out AdditivePeakFilter output, out double delay, out double apex)
        {
            double level = channel.Definition.Elements[element].Level;
            input.Spectrum.GetDecibel(out SampledScale inputScale, out double[] inputLevels);
            double[] gains = new double[scale.BandCount];
            double[] levels = new double[scale.BandCount];
            apex = double.MinValue;
            for (int band = 0; band < gains.Length; band++)
            {
                gains[band] = level;
                levels[band] = inputLevels[inputScale.IndexOfFrequency(scale.FrequencyOfBand(band))] + level;
                apex = Math.Max(apex, levels[band]);
            }
            transfer = new AdditivePeakFilter(scale);
            transfer.SetDecibel(scale, gains);
            output = new AdditivePeakFilter(scale);
            output.SetDecibel(scale, levels);
            delay = 0d;
        }
    }
}
