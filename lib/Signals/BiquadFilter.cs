using S4.Core;
using s3;
using s4lo;

namespace Signals
{
    /// <summary>
    /// A second-order EQ filter (peak or shelf) by its frequency, gain and Q; its response is 015's
    /// filter design of that kind.
    /// </summary>
    public abstract class BiquadFilter : IFrequencyFilter, IColorWriter
    {
        private const string FrequencyKey = "Frequency";
        private const string GainKey = "Gain";
        private const string QKey = "Q";
        private readonly FilterType type;
        protected double q = 1;

        protected BiquadFilter(FilterType type)
        {
            this.type = type;
        }

        public double Frequency { get; set; } = 1000;

        public DecibelGain Gain { get; set; } = new DecibelGain(0);

        public s3.Complex ResponseAt(double frequency)
        {
            new FilterDesign(type, FilterShape.Biquad, 2, q, Gain.Decibels, FilterAlignment.Minus3dB, Frequency).ComputeFilter(new[] { frequency }, out s3.Complex[] response);
            return response[0];
        }

        public ObjectId Id { get; } = new ObjectId();

        public abstract string SerializationName { get; }

        public FormatVersion Descriptor => SignalTypes.Version;

        public void Load(IDataStore store, KeyPath path, LoadState state)
        {
            store.Read(path + FrequencyKey, out double frequency, 1000d);
            store.Read(path + GainKey, out double gain, 0d);
            store.Read(path + QKey, out q, 1d);
            Frequency = frequency;
            Gain = new DecibelGain(gain);
        }

        public void Save(IDataStore store, KeyPath path, SaveState state)
        {
            store.Write(path + FrequencyKey, Frequency);
            store.Write(path + GainKey, Gain.Decibels);
            store.Write(path + QKey, q);
        }
    }
}
