/*
 * Describes what one processor supports: a channel limit, the channel schemas it accepts, a label
 * for undefined channels and a list of output schemas. It persists through ColorServices under
 * three keys, with the count as an integer and both schema lists as child nodes. It also registers
 * a factory so that Load can rebuild an instance from an empty object. ChannelGroup reads
 * ChannelSchemas, ChannelCount and the undefined-channel label to build its channel blocks.
 */
namespace DspConfiguration
{
    using S4.Core;
    using Identifier = S4.Core.ObjectId;
    using s4lo;
    using System.Collections.Generic;

    /// <summary>
    /// Specifies all the input and output configurations available for a given processor on a given platform.
    /// </summary>
    public class ProcessorSchema : IPersistable, IColorDescribable, IColorPersistable, IColorWriter
    {
        private readonly int platformResourceId;
        private int maxChannelCount;
        /// <summary>
        /// ChannelGroup pads up to ChannelCount by repeating the first entry, so this list needs at
        /// least one schema whenever the count exceeds its size.
        /// </summary>
        private List<ChannelSchema> channelSchemas;

        private string undefinedChannelSchemaFirstOutputLabel;
        private List<OutputSchema> outputSchemas;

        /// <summary>
        /// These key names are part of the stored format. Data saved under an old name would not be
        /// found after renaming.
        /// </summary>
        private const string key0 = "MaxChannelCount";
        private const string key1 = "ChannelSchema";
        private const string key2 = "OutputSchemas";
        private const string key3 = "BRASATRA.VirtualDSP.Schema.ProcessorSchema";

        public string SerializationName { get { return key3; } }

        /// <summary>
        /// The channel schemas that are supported by this resource.
        /// </summary>
        public IEnumerable<ChannelSchema> ChannelSchemas
        {
            get
            {
                return channelSchemas;
            }
        }

        /// <summary>
        /// The maximum number of channels supported by this device for this processor
        /// </summary>
        public int ChannelCount
        {
            get
            {
                return maxChannelCount;
            }
        }

        public string UndefinedChannelSchemaFirstOutputLabel
        {
            get
            {
                return undefinedChannelSchemaFirstOutputLabel;
            }
        }

        /// <summary>
        /// The channel limit, the same value as ChannelCount.
        /// </summary>
        public int MaxChannelCount
        {
            get
            {
                return maxChannelCount;
            }
        }

        /// <summary>
        /// A fresh ObjectId per instance; neither Save nor Load touches it.
        /// </summary>
        private Identifier Id_ = new Identifier();
        public ProcessorSchema(int platformResourceId, int maxChannelCount, IEnumerable<ChannelSchema> channelSchemas, string undefinedChannelSchemaFirstOutputLabel, ICollection<string> outputLabels)
        {
            this.platformResourceId = platformResourceId;
            this.maxChannelCount = maxChannelCount;
            // Copies the passed sequence, so later changes to the caller's collection are not
            // seen.
            this.channelSchemas = new List<ChannelSchema>();
            foreach (var channelSchema in channelSchemas)
            {
                this.channelSchemas.Add(channelSchema);
            }
            this.undefinedChannelSchemaFirstOutputLabel = undefinedChannelSchemaFirstOutputLabel;

            this.outputSchemas = new List<OutputSchema>();
            // Each label becomes its own OutputSchema, in the order the collection enumerates.
            foreach (var outputLabel in outputLabels)
                this.outputSchemas.Add(new OutputSchema(outputLabel));
        }

        /// <summary>
        /// Used only by the factory. The fields stay at their defaults until Load fills them.
        /// </summary>
        private ProcessorSchema()
        {
        }

        public Identifier Id { get { return Id_; } }

        public void Load(IDataStore registry, KeyPath state, LoadState name)
        {
            // A missing entry yields 0, so ChannelGroup adds no padding channels.
            registry.Read(state + key0, out maxChannelCount, 0);

            // The lists are replaced rather than appended to, so repeated loads do not pile up
            // entries.
            this.channelSchemas = new List<ChannelSchema>();
            ColorServices.Read<ChannelSchema>(this.channelSchemas, registry, state + key1, name);

            this.outputSchemas = new List<OutputSchema>();
            ColorServices.Read<OutputSchema>(this.outputSchemas, registry, state + key2, name);
        }

        public void Save(IDataStore registry, KeyPath state, SaveState name)
        {
            registry.Write(state + key0, maxChannelCount);

            ColorServices.Write<ChannelSchema>(channelSchemas, registry, state + key1, name);

            ColorServices.Write<OutputSchema>(outputSchemas, registry, state + key2, name);
        }
        /// <summary>
        /// Version 1.0 is registered with the factory and reported through Descriptor.
        /// </summary>
        private static readonly FormatVersion version_ = new FormatVersion(1, 0); public FormatVersion Descriptor { get { return version_; } }
        internal static void RegisterSchema()
        {
            ColorServices.Register(key3, version_, new ColorFactoryDelegate(create));
        }
        private static IPersistable create() { return new ProcessorSchema(); }
    }
}
