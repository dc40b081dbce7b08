/*
 * Persists a system definition's bytes and its named dependency bytes through ColorServices.
 * RegisterType gives ColorServices the type name, the format version and a factory for empty
 * instances, which Load then fills. Save writes the main bytes under Data and each dependency
 * under Dependencies as a nested wrapper with no dependencies of its own. Load reverses this: it
 * reads the main bytes with an empty-array fallback and keeps only each nested wrapper's Data.
 */
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using s4lo;

namespace FileBundles
{
    public class SystemDefinitionWrapper : ISystemDefinitionWrapper, IPersistable, IColorDescribable, IColorPersistable, IColorWriter
    {
        private const string TypeNameValue = "BRASATRA.Focus.Model.SystemDefinitionLoadSaveWrapper";
        private const string DataKey = "Data";
        private const string DependenciesKey = "Dependencies";

        /// <summary>
        /// These two fields are not readonly because Load overwrites them on instances built by the
        /// private constructor.
        /// </summary>
        private Dictionary<string, byte[]> pDependencies;
        private byte[] pData;
        private readonly ObjectId pId;

        /// <summary>
        /// Parameterless constructor used by the registered factory, which then fills fields
        /// through Load.
        /// </summary>
        private SystemDefinitionWrapper()
        {
            pId = new ObjectId();
        }

        public SystemDefinitionWrapper(byte[] data, Dictionary<string, byte[]> dependencies) : this()
        {
            pData = data;
            pDependencies = dependencies;
        }

        public static void RegisterType()
        {
            ColorServices.Register(TypeNameValue, CurrentVersion, () => new SystemDefinitionWrapper());
        }

        public byte[] Data { get { return pData; } }

        public Dictionary<string, byte[]> Dependencies { get { return pDependencies; } }

        public ObjectId Id { get { return pId; } }

        public string SerializationName { get { return TypeNameValue; } }

        public FormatVersion Descriptor { get { return CurrentVersion; } }

        public void Save(IDataStore writer, KeyPath path, SaveState context)
        {
            writer.Write(path + DataKey, Data);
            // Each dependency is stored as a wrapper with an empty dictionary, so nesting stops at
            // one level.
            ColorServices.Write<SystemDefinitionWrapper>(
                Dependencies.ToDictionary(d => d.Key, d => new SystemDefinitionWrapper(d.Value, new Dictionary<string, byte[]>())),
                writer, path + DependenciesKey, context);
        }

        public void Load(IDataStore reader, KeyPath path, LoadState context)
        {
            // The fallback argument is an empty array rather than null.
            reader.Read(path + DataKey, out pData, new byte[0]);
            Dictionary<string, SystemDefinitionWrapper> loadedDependencies = ColorServices.Read<SystemDefinitionWrapper>(reader, path + DependenciesKey, context);
            // Only each nested wrapper's Data is kept, so a dependency round-trips as a name
            // mapped to bytes.
            pDependencies = loadedDependencies.ToDictionary(d => d.Key, d => d.Value.Data);
        }

        private static readonly FormatVersion CurrentVersion = new FormatVersion(0, 1);
    }
}
