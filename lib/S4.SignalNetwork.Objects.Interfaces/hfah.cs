using S4.Core;
using s4lo;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The stored parameters of an optimisation: whether it works in the plane or in space
    /// (<see cref="shlv"/>). Registered by <see cref="SoundSourceRegistry.Register"/>.
    /// </summary>
    public class hfah : IColorWriter
    {
        internal const string TypeName = "S4.SignalNetwork.Objects.OptimizationParameters";
        internal static readonly FormatVersion Version = new FormatVersion(1, 0);
        private const string DimensionKey = "D";

        public hezx shlv { get; set; }

        /// <summary>
        /// Takes over the values of <paramref name="source"/>.
        /// </summary>
        public void qnxd(hfah source)
        {
            shlv = source.shlv;
        }

        public ObjectId Id { get; } = new ObjectId();

        public string SerializationName => TypeName;

        public FormatVersion Descriptor => Version;

        public void Load(IDataStore store, KeyPath path, LoadState state)
        {
            store.Read(path + DimensionKey, out int dimension, (int)hezx.shlw);
            shlv = (hezx)dimension;
        }

        public void Save(IDataStore store, KeyPath path, SaveState state)
        {
            store.Write(path + DimensionKey, (int)shlv);
        }
    }
}
