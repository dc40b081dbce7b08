using System.Collections.Generic;
using S4.Core;
using s4lo;

namespace Signals
{
    /// <summary>
    /// Extends a spectrum over a wider grid before it is resampled (ResamplingFilterProcessor): where
    /// the target grid reaches below the first or above the last frequency, that end point is
    /// repeated at the target's lowest or highest frequency.
    /// </summary>
    public class Extrapolator : IColorWriter
    {
        public Spectrum Extend(Spectrum source, SignalContext target)
        {
            var context = source.Context;
            var frequencies = new List<double>();
            var points = new List<Phasor>();
            var lowest = target[0];
            var highest = target[target.Count - 1];
            if (lowest < context[0])
            {
                frequencies.Add(lowest);
                points.Add(source[0]);
            }
            for (var i = 0; i < context.Count; i++)
            {
                frequencies.Add(context[i]);
                points.Add(source[i]);
            }
            if (highest > context[context.Count - 1])
            {
                frequencies.Add(highest);
                points.Add(source[context.Count - 1]);
            }
            var result = new Spectrum(new SignalContext(frequencies));
            for (var i = 0; i < points.Count; i++)
            {
                result[i] = points[i];
            }
            return result;
        }

        public ObjectId Id { get; } = new ObjectId();

        public string SerializationName => SignalTypes.ExtrapolatorName;

        public FormatVersion Descriptor => SignalTypes.Version;

        /// <summary>
        /// The extrapolator has no settings; only its type is stored.
        /// </summary>
        public void Load(IDataStore store, KeyPath path, LoadState state)
        {
        }

        public void Save(IDataStore store, KeyPath path, SaveState state)
        {
        }

        internal static IPersistable Create() => new Extrapolator();
    }
}
