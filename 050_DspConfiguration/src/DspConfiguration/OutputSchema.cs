/*
 * A persistable schema entry holding one output label, saved and loaded under the key Label below
 * the given path. RegisterSchema binds its serialization name and format 1.0 to a factory that
 * builds an empty instance for Load to fill.
 */
namespace DspConfiguration
{
    using S4.Core;
    using Identifier = S4.Core.ObjectId;
    using s4lo;
    using System;

    /// <summary>
    /// Output schema metadata
    /// </summary>
    public class OutputSchema : IPersistable, IColorDescribable, IColorPersistable, IColorWriter
    {
        /// <summary>
        /// Stays null when built by the factory until Load runs; a missing entry loads as an
        /// empty string.
        /// </summary>
        private string label;

        private const string key0 = "Label";
        private const string key1 = "BRASATRA.VirtualDSP.Schema.OutputSchema";

        public String SerializationName { get { return key1; } }

        public string Label
        {
            get
            {
                return label;
            }
        }

        /// <summary>
        /// A new ObjectId per instance. Save does not write it, so a loaded copy gets a fresh one.
        /// </summary>
        private readonly Identifier Id_ = new Identifier();

        public OutputSchema(string label)
        {
            this.label = label;
        }

        private OutputSchema()
        {
        }

        public Identifier Id { get { return Id_; } }

        public void Load(IDataStore registry, KeyPath state, LoadState name)
        {
            registry.Read(state + key0, out label, "");
        }

        public void Save(IDataStore registry, KeyPath state, SaveState name)
        {
            registry.Write(state + key0, label);
        }
        private static readonly FormatVersion version_ = new FormatVersion(1, 0); public FormatVersion Descriptor { get { return version_; } }
        internal static void RegisterSchema()
        {
            ColorServices.Register(key1, version_, new ColorFactoryDelegate(create));
        }
        private static IPersistable create() { return new OutputSchema(); }
    }
}
