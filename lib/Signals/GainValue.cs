using S4.Core;
using s4lo;

namespace Signals
{
    /// <summary>
    /// A linear gain (amplitude factor); 1.0 leaves a signal as it is.
    /// </summary>
    public class GainValue : IColorWriter
    {
        private const string ValueKey = "V";
        private double value;

        private GainValue()
        {
        }

        public GainValue(double value)
        {
            this.value = value;
        }

        public double Value => value;

        public ObjectId Id { get; } = new ObjectId();

        public string SerializationName => SignalTypes.GainValueName;

        public FormatVersion Descriptor => SignalTypes.Version;

        public void Load(IDataStore store, KeyPath path, LoadState state)
        {
            store.Read(path + ValueKey, out value, 1.0);
        }

        public void Save(IDataStore store, KeyPath path, SaveState state)
        {
            store.Write(path + ValueKey, value);
        }

        internal static IPersistable Create() => new GainValue();
    }
}
