/*
 * Describes a delay block that a channel can offer: where it may sit as a ChannelPosition, its
 * availability, and its maximum and resolution as doubles. Save and Load store the availability as
 * an integer and the two doubles under keys on the given path. They pass the nested position
 * through ColorServices as a separate object. RegisterSchema registers the factory that creates
 * the empty instance Load fills.
 */
namespace DspConfiguration
{
    using BRASATRA.VirtualDSP.Schema;
    using S4.Core;
    using Identifier = S4.Core.ObjectId;
    using s4lo;

    using System;


    public class DelaySchema :
        IPersistable,
        IColorDescribable,
        IColorPersistable,
        IColorWriter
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
        private static readonly FormatVersion version = new FormatVersion(1, 0);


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


        /// <summary>
        /// Created with the object and not part of Save or Load.
        /// </summary>
        private readonly Identifier identifier = new Identifier();


        public Identifier Id => this.identifier;


        public void Load(IDataStore reader, KeyPath path, LoadState context)
        {
            // An absent availability reads as 2 before the cast, and the cast does not check that
            // the integer is a defined BlockAvailability.
            reader.Read(path + AvailabilityKey, out int availabilityValue, 2);
            availability = (BlockAvailability)availabilityValue;

            // The read object is cast directly, so anything stored at this key that is not a
            // ChannelPosition throws InvalidCastException here.
            position = (ChannelPosition)ColorServices.Read(reader, path + ChannelPositionKey, context);

            reader.Read(path + MaximumKey, out maximum, 0d);

            reader.Read(path + ResolutionKey, out resolution, 0d);
        }


        public void Save(IDataStore writer, KeyPath path, SaveState context)
        {
            // The cast requires the position to implement IColorWriter, which ChannelPosition
            // does.
            ColorServices.Write((IColorWriter)position, writer, path + ChannelPositionKey, context);

            writer.Write(path + AvailabilityKey, (int)availability);

            writer.Write(path + MaximumKey, maximum);

            writer.Write(path + ResolutionKey, resolution);
        }


        public string SerializationName => SchemaNameValue;


        public FormatVersion Descriptor => version;


        internal static void RegisterSchema()
        {
            ColorServices.Register(SchemaNameValue, version, new ColorFactoryDelegate(CreateInstance));
        }


        private static IPersistable CreateInstance()
        {
            return new DelaySchema();
        }
    }
}
