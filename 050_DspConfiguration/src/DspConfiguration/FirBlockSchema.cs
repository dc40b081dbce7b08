namespace DspConfiguration
{
    using S4.Core;
    using Identifier = S4.Core.ObjectId;
    using BRASATRA.VirtualDSP.Schema;
    using s4lo;
    using System.Collections.Generic;

    /// <summary>
    /// Stores multiple possible FIR sample rates, and the channel number they're available on.
    /// </summary>
    public class FirBlockSchema : IPersistable, IColorDescribable, IColorPersistable, IColorWriter
    {
        /// <summary>
        /// Written and read under ChannelPosition through ColorServices, so it has to be an
        /// IColorWriter node.
        /// </summary>
        private ChannelPosition channelPosition;
        private BlockAvailability multiAvailability;

        /// <summary>
        /// A set, so the same FirSchema passed twice is kept once, and the order of GetFirs is not
        /// guaranteed.
        /// </summary>
        private HashSet<FirSchema> firs;

        private const string key0 = "ChannelPosition";
        private const string key1 = "Availability";
        private const string key2 = "FIRs";
        /// <summary>
        /// Registry name of this schema; it keeps the MultiFIRSchema name, so saved data and
        /// registration depend on this exact string.
        /// </summary>
        private const string key3 = "BRASATRA.VirtualDSP.Schema.MultiFIRSchema";

        public string SerializationName { get { return key3; } }

        /// <summary>
        /// The channel on which the FIRs are available
        /// </summary>
        public ChannelPosition ChannelPosition
        {
            get
            {
                return channelPosition;
            }
        }

        public BlockAvailability Availability
        {
            get
            {
                return multiAvailability;
            }
        }

        /// <summary>
        /// All the FIRs that can be used with this block
        /// </summary>
        public IEnumerable<FirSchema> GetFirs()
        {
            return firs;
        }

        /// <summary>
        /// Each instance gets a fresh identifier, also when created by the factory while loading.
        /// </summary>
        private readonly Identifier Id_ = new Identifier();
        public FirBlockSchema(ChannelPosition channelPosition, BlockAvailability multiAvailability, IEnumerable<FirSchema> firs)
        {
            this.channelPosition = channelPosition;
            this.multiAvailability = multiAvailability;
            // Copies the input so later changes to the caller's sequence do not reach this block.
            this.firs = new HashSet<FirSchema>(firs);
        }

        /// <summary>
        /// Used only by the registered factory; fields stay unset until Load fills them.
        /// </summary>
        private FirBlockSchema()
        {
        }

        public Identifier Id { get { return Id_; } }

        public void Load(IDataStore registry, KeyPath state, LoadState name)
        {
            // A missing availability entry loads as NotAvailable.
            registry.Read(state + key1, out int u, (int)BlockAvailability.NotAvailable);
            multiAvailability = (BlockAvailability)u;

            channelPosition = (ChannelPosition)ColorServices.Read(registry, state + key0, name);
            // Replaces any earlier set, so loading twice does not merge FIRs.
            this.firs = new HashSet<FirSchema>();
            ColorServices.Read<FirSchema>(this.firs, registry, state + key2, name);
        }

        public void Save(IDataStore registry, KeyPath state, SaveState name)
        {
            ColorServices.Write((IColorWriter)channelPosition, registry, state + key0, name);
            registry.Write(state + key1, (int)multiAvailability);
            ColorServices.Write<FirSchema>(firs, registry, state + key2, name);
        }

        private static readonly FormatVersion version_ = new FormatVersion(1, 0); public FormatVersion Descriptor { get { return version_; } }
        internal static void RegisterSchema()
        {
            // Must run before any saved MultiFIR data is loaded, or the factory for this name is
            // not found.
            ColorServices.Register(key3, version_, new ColorFactoryDelegate(create));
        }
        /// <summary>
        /// Factory for loading: returns an empty node that Load then fills.
        /// </summary>
        private static IPersistable create() { return new FirBlockSchema(); }
    }
}
