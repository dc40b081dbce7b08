using S4.Core;
using s4lo;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The stored parameters of an optimisation: whether it works in the plane or in space
    /// (<see cref="Dimension"/>). Registered by <see cref="SoundSourceRegistry.Register"/>.
    /// </summary>
    public class OptimizationParameters : IColorWriter
    {
        internal const string TypeName = "S4.SignalNetwork.Objects.OptimizationParameters";
        internal static readonly FormatVersion Version = new FormatVersion(1, 0);
        private const string DimensionKey = "D";

        public OptimizationDimension Dimension { get; set; }

        /// <summary>
        /// Takes over the values of <paramref name="source"/>.
        /// </summary>
        public void CopyFrom(OptimizationParameters source)
        {
            Dimension = source.Dimension;
        }

        public ObjectId Id { get; } = new ObjectId();

        public string SerializationName => TypeName;

        public FormatVersion Descriptor => Version;

        public void Load(IDataStore store, KeyPath path, LoadState state)
        {
            store.Read(path + DimensionKey, out int dimension, (int)OptimizationDimension.shlw);
            Dimension = (OptimizationDimension)dimension;
        }

        public void Save(IDataStore store, KeyPath path, SaveState state)
        {
            store.Write(path + DimensionKey, (int)Dimension);
        }
    }
}
