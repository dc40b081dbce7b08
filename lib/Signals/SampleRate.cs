using System;
using S4.Core;
using s4lo;

namespace Signals
{
    /// <summary>
    /// A DSP's sample rate in Hz (050's channel and FIR schemas, 051's descriptors).
    /// </summary>
    public class SampleRate : IColorWriter
    {
        private const string HertzKey = "Hz";
        private double hertz;

        private SampleRate()
        {
        }

        public SampleRate(double hertz)
        {
            this.hertz = hertz;
        }

        /// <summary>
        /// The rate in Hz.
        /// </summary>
        public double Hertz => hertz;

        /// <summary>
        /// How far apart two rates are, in Hz.
        /// </summary>
        public static double Distance(SampleRate first, SampleRate second)
        {
            return Math.Abs(first.hertz - second.hertz);
        }

        public ObjectId Id { get; } = new ObjectId();

        public string SerializationName => SignalTypes.SampleRateName;

        public FormatVersion Descriptor => SignalTypes.Version;

        public void Load(IDataStore store, KeyPath path, LoadState state)
        {
            store.Read(path + HertzKey, out hertz, 0d);
        }

        public void Save(IDataStore store, KeyPath path, SaveState state)
        {
            store.Write(path + HertzKey, hertz);
        }

        internal static IPersistable Create() => new SampleRate();
    }
}
