using System;
using S4.Core;
using s4lo;

namespace Signals
{
    /// <summary>
    /// A level in dB (040 calls it LevelValue; 002 reads Level also as vrgd, 040 as dxpo). Stored through the
    /// type registry like GainValue.
    /// </summary>
    public class DecibelLevel : IColorWriter
    {
        private const string LevelKey = "L";
        private double level;

        private DecibelLevel()
        {
        }

        public DecibelLevel(double level)
        {
            this.level = level;
        }

        /// <summary>
        /// The amplitude ratio of <paramref name="value"/> to <paramref name="reference"/> in dB:
        /// 20·log10(value / reference), so a tenth gives -20 dB.
        /// </summary>
        public DecibelLevel(GainValue value, GainValue reference)
        {
            level = 20d * Math.Log10(value.Value / reference.Value);
        }

        public double Level => level;

        public ObjectId Id { get; } = new ObjectId();

        public string SerializationName => SignalTypes.DecibelLevelName;

        public FormatVersion Descriptor => SignalTypes.Version;

        public void Load(IDataStore store, KeyPath path, LoadState state)
        {
            store.Read(path + LevelKey, out level, 0d);
        }

        public void Save(IDataStore store, KeyPath path, SaveState state)
        {
            store.Write(path + LevelKey, level);
        }

        internal static IPersistable Create() => new DecibelLevel();
    }
}
