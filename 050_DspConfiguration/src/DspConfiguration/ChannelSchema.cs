/*
 * Describes what one channel supports: its sample rates with a default among them, and the sets of
 * FIR, multi-FIR and delay block schemas it offers. The public constructor copies every input into
 * its own list or set, and the private constructor serves the factory registered in
 * RegisterSchema. That factory leaves the fields empty for Load to fill. Save writes the rate
 * count, each rate under an indexed key and the default index, then hands the three sets to
 * ColorServices. Load reads the same layout back and rejects a schema with no rates or with a
 * default index past the end.
 */
namespace DspConfiguration
{
    using S4.Core;
    using Identifier = S4.Core.ObjectId;
    using s4lo;
    using s4si;

    using System;
    using System.Collections.Generic;
    using System.Linq;


    public class ChannelSchema :
        IPersistable,
        IColorDescribable,
        IColorPersistable,
        IColorWriter
    {
        /// <summary>
        /// Order matters, because DefaultSampleRateIndex points into this list.
        /// </summary>
        private List<SampleRate> sampleRates;
        private int defaultSampleRateIndex;
        private HashSet<FirSchema> firs;
        private HashSet<FirBlockSchema> multiFirs;
        private HashSet<DelaySchema> delays;
        private readonly int number;
        private readonly ActivationState activation;

        private static string SampleRatesKey = "SampleRates";
        private static string SampleRateCountKey = "SampleRateCount";
        private static string DefaultSampleRateIndexKey = "DefaultSampleRateIndex";
        private static string FirsKey = "FIRs";
        private static string MultiFirsKey = "MultiFIRs";
        private static string DelaysKey = "Delays";
        private static string SchemaNameValue = "BRASATRA.VirtualDSP.Schema.ChannelSchema";
        private static readonly FormatVersion version = new FormatVersion(1, 0);


        /// <summary>
        /// Returns a new list on each call, so callers cannot change the stored rates through it.
        /// </summary>
        public IList<SampleRate> SampleRates => this.sampleRates.ToList();


        /// <summary>
        /// Gets the default sample rate index.
        /// </summary>
        /// <value>The default sample rate index.</value>
        public int DefaultSampleRateIndex => this.defaultSampleRateIndex;


        /// <summary>
        /// Unlike SampleRates, the three set properties hand out the stored sets themselves, typed
        /// as IEnumerable.
        /// </summary>
        public IEnumerable<FirSchema> Firs => this.firs;


        public IEnumerable<FirBlockSchema> MultiFirs => this.multiFirs;


        public IEnumerable<DelaySchema> Delays => this.delays;


        public int Number => this.number;


        public ActivationState Activation => this.activation;


        private readonly Identifier identifier = new Identifier();


        public ChannelSchema(int number, ActivationState activation, IList<SampleRate> sampleRates, int defaultSampleRateIndex, IEnumerable<FirSchema> firs, IEnumerable<FirBlockSchema> multiFirs, IEnumerable<DelaySchema> delays)
        {
            this.number = number;
            this.activation = activation;
            // Copying into new collections keeps later changes to the caller's collections from
            // reaching this schema; passing null for any of them throws ArgumentNullException.
            this.sampleRates = new List<SampleRate>(sampleRates);
            this.defaultSampleRateIndex = defaultSampleRateIndex;
            this.firs = new HashSet<FirSchema>(firs);
            this.multiFirs = new HashSet<FirBlockSchema>(multiFirs);
            this.delays = new HashSet<DelaySchema>(delays);
        }


        private ChannelSchema()
        {
        }


        public Identifier Id => this.identifier;


        public void Load(IDataStore reader, KeyPath path, LoadState context)
        {
            // A missing count reads as 0 and is rejected below, so every loaded schema has at
            // least one rate.
            reader.Read(path + SampleRateCountKey, out int count, 0);
            if (count <= 0)
            {
                throw new Exception("Failed to load ChannelSchema. No sample rates found.");
            }

            this.sampleRates = new List<SampleRate>();
            for (int index = 0; index < count; index++)
            {
                // Keys are the path plus SampleRates and the index with no separator, e.g.
                // SampleRates0 and SampleRates1 for two rates; a missing entry falls back to the
                // zero-valued default rate.
                reader.ReadObject<SampleRate>(path + SampleRatesKey + index.ToString(), out SampleRate rate, new SampleRate(0d));
                this.sampleRates.Add(rate);
            }

            reader.Read(path + DefaultSampleRateIndexKey, out this.defaultSampleRateIndex, 0);
            // Only the upper bound is checked: with 2 rates a stored index of 2 throws, while 0
            // and 1 pass.
            if (this.defaultSampleRateIndex >= count)
            {
                throw new Exception("Failed to load ChannelSchema. Default index out of bounds.");
            }

            // Each set starts empty and is passed to ColorServices.Read to be filled from its own
            // key.
            this.firs = new HashSet<FirSchema>();
            ColorServices.Read<FirSchema>(this.firs, reader, path + FirsKey, context);

            this.multiFirs = new HashSet<FirBlockSchema>();
            ColorServices.Read<FirBlockSchema>(this.multiFirs, reader, path + MultiFirsKey, context);

            this.delays = new HashSet<DelaySchema>();
            ColorServices.Read<DelaySchema>(this.delays, reader, path + DelaysKey, context);
        }


        public void Save(IDataStore writer, KeyPath path, SaveState context)
        {
            // The count goes first and the rates follow under the same indexed keys that Load
            // reads, so the two methods must change together.
            writer.Write(path + SampleRateCountKey, this.sampleRates.Count);
            for (int index = 0; index < this.sampleRates.Count; index++)
            {
                writer.WriteObject<SampleRate>(path + SampleRatesKey + index.ToString(), this.sampleRates[index]);
            }

            writer.Write(path + DefaultSampleRateIndexKey, this.defaultSampleRateIndex);

            ColorServices.Write<FirSchema>(this.firs, writer, path + FirsKey, context);

            ColorServices.Write<FirBlockSchema>(this.multiFirs, writer, path + MultiFirsKey, context);

            ColorServices.Write<DelaySchema>(this.delays, writer, path + DelaysKey, context);
        }


        public string SerializationName => SchemaNameValue;


        public FormatVersion Descriptor => version;


        internal static void RegisterSchema()
        {
            ColorServices.Register(SchemaNameValue, version, new ColorFactoryDelegate(CreateInstance));
        }


        private static IPersistable CreateInstance()
        {
            return new ChannelSchema();
        }
    }
}
