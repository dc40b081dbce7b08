/*
 * Describes a FIR block that a channel can offer: where it may sit, its availability, and a set of
 * FirLimit entries, each tied to one sample rate. StrongestSampleRate and LimitsAt query the
 * limits by rate. Save and Load store the availability as an integer and pass the position and the
 * limit set through ColorServices as nested objects. RegisterSchema gives ColorServices a factory
 * for the empty instance that Load fills.
 */
namespace DspConfiguration
{
    using BRASATRA.VirtualDSP.Schema;
    using S4.Core;
    using Identifier = S4.Core.ObjectId;
    using s4lo;
    using s4si;

    using System;
    using System.Collections.Generic;
    using System.Linq;


    public class FirSchema :
        IPersistable,
        IColorDescribable,
        IColorPersistable,
        IColorWriter
    {
        private ChannelPosition position;
        private BlockAvailability availability;

        /// <summary>
        /// Several limits may share a rate, and LimitsAt returns all of them.
        /// </summary>
        private HashSet<FirLimit> limits;

        private const string ChannelPositionKey = "ChannelPosition";
        private const string AvailabilityKey = "Availability";
        private const string LimitsKey = "Limits";
        private const string SchemaNameValue = "BRASATRA.VirtualDSP.Schema.FIRSchema";
        private static readonly FormatVersion version = new FormatVersion(1, 0);


        public FirSchema(ChannelPosition position, BlockAvailability availability, IEnumerable<FirLimit> limits)
        {
            this.position = position;
            this.availability = availability;
            this.limits = new HashSet<FirLimit>(limits);
        }


        private FirSchema()
        {
        }


        public ChannelPosition Position => this.position;


        public BlockAvailability Availability => this.availability;


        /// <summary>
        /// Returns the limit whose rate has the greatest Hertz value; with no limits it returns
        /// default(SampleRate). On a tie the first one met wins, and HashSet order is not defined.
        /// </summary>
        public SampleRate StrongestSampleRate()
        {
            var strongest = default(SampleRate);
            // Starting below zero lets a 0 Hz rate still be chosen when it is the only one.
            double highest = -1;

            foreach (var limit in this.limits)
            {
                if (limit.SampleRate.Hertz > highest)
                {
                    strongest = limit.SampleRate;
                    highest = limit.SampleRate.Hertz;
                }
            }

            return strongest;
        }


        public IEnumerable<FirLimit> LimitsAt(SampleRate rate)
        {
            // Matches by tolerance instead of equality, so any limit whose SampleRate.Distance to
            // the requested rate is below 1e-05 counts as the same rate; the query is deferred and
            // runs again on each enumeration.
            return this.limits.Where(limit => SampleRate.Distance(limit.SampleRate, rate) < 1e-05);
        }


        public Identifier Id => this.identifier;


        public void Load(IDataStore reader, KeyPath path, LoadState context)
        {
            // An absent availability reads as 2, and the cast does not check the integer against
            // BlockAvailability.
            reader.Read(path + AvailabilityKey, out int availabilityValue, 2);
            availability = (BlockAvailability)availabilityValue;

            // The nested position is cast directly, so an object of another type at this key
            // throws InvalidCastException.
            position = (ChannelPosition)ColorServices.Read(reader, path + ChannelPositionKey, context);

            // The limit set starts empty and is passed to ColorServices.Read to be filled from the
            // Limits key.
            this.limits = new HashSet<FirLimit>();
            ColorServices.Read<FirLimit>(this.limits, reader, path + LimitsKey, context);
        }


        public void Save(IDataStore writer, KeyPath path, SaveState context)
        {
            ColorServices.Write((IColorWriter)position, writer, path + ChannelPositionKey, context);

            writer.Write(path + AvailabilityKey, (int)availability);

            ColorServices.Write<FirLimit>(this.limits, writer, path + LimitsKey, context);
        }


        public string SerializationName => SchemaNameValue;


        public FormatVersion Descriptor => version;


        internal static void RegisterSchema()
        {
            ColorServices.Register(SchemaNameValue, version, new ColorFactoryDelegate(CreateInstance));
        }


        private static IPersistable CreateInstance()
        {
            return new FirSchema();
        }
        /// <summary>
        /// Created with the object and not part of Save or Load.
        /// </summary>
        private readonly Identifier identifier = new Identifier();
    }
}
