namespace DspConfiguration
{
    using BRASATRA.VirtualDSP.Schema;
    using S4.Core;
    using Identifier = S4.Core.ObjectId;
    using s4lo;

    using System;


    /// <summary>
    /// Describes one delay block: where it may sit, its availability, and its maximum and step
    /// size.
    /// </summary>
    public class DelaySchema :
        ISchemaNode,
        ISchemaSerializable,
        ISchemaVersioned,
        ISchemaWritable
    {
        private BlockAvailability availability;
        private double maximum;
        private ChannelPosition position;
        private double resolution;
        private const string ChannelPositionKey = "ChannelPosition";
        private const string AvailabilityKey = "Availability";
        private const string MaximumKey = "Maximum";
        private const string ResolutionKey = "Resolution";
        private const string SchemaNameValue = "BRASATRA.VirtualDSP.Schema.DelaySchema";
        private static readonly SchemaVersionInfo version = new SchemaVersionInfo(1, 0);


        public DelaySchema(ChannelPosition position, BlockAvailability availability, double maximum, double resolution)
        {
            this.position = position;
            this.availability = availability;
            this.maximum = maximum;
            this.resolution = resolution;
        }


        private DelaySchema()
        {
        }


        public ChannelPosition Position => this.position;


        public BlockAvailability Availability => this.availability;


        public double Maximum => this.maximum;


        public double Resolution => this.resolution;


        private readonly Identifier identifier = new Identifier();


        public Identifier Identifier => this.identifier;


        public void Load(ISettingsReader reader, SettingsPath path, LoadContext context)
        {
            // A missing availability reads as 2, not 0.
            reader.xtqq(path + AvailabilityKey, out int availabilityValue, 2);
            availability = (BlockAvailability)availabilityValue;

            // The position is loaded through the registry, so ChannelPosition must have been
            // registered before this loads.
            position = (ChannelPosition)SchemaRegistry.ymli(reader, path + ChannelPositionKey, context);

            reader.xtqq(path + MaximumKey, out maximum, 0d);

            reader.xtqq(path + ResolutionKey, out resolution, 0d);
        }


        public void Save(ISettingsReader writer, SettingsPath path, SaveContext context)
        {
            SchemaRegistry.ymli((ISchemaWritable)position, writer, path + ChannelPositionKey, context);

            writer.xtou(path + AvailabilityKey, (int)availability);

            writer.xtou(path + MaximumKey, maximum);

            writer.xtou(path + ResolutionKey, resolution);
        }


        public string SchemaName => SchemaNameValue;


        public SchemaVersionInfo Version => version;


        internal static void RegisterSchema()
        {
            SchemaRegistry.ymli(SchemaNameValue, version, new SchemaFactory(CreateInstance));
        }


        private static ISchemaNode CreateInstance()
        {
            return new DelaySchema();
        }
    }
}
