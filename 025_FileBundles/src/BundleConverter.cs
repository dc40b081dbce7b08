/*
 * Turns a query result into a file bundle. The result's data type must match the GLL, SPK or DLL
 * descriptor by both name and version, and its flags must carry the filename key. Its Data must be
 * a system definition wrapper: the main bytes become the primary file under the flag's file name,
 * and each dependency entry becomes an additional file named by its dictionary key.
 */
using System;
using System.Linq;
using s4sy;

namespace FileBundles
{
    public class BundleConverter : IBundleConverter
    {
        public IFileBundle ToFileBundle(IQueryResult item)
        {
            BundleType? bundleType = GetBundleType(item.DataType);
            if (!bundleType.HasValue)
            {
                throw new Exception("Only items with DataType gll, dll or spk supported by current implementation of this class!");
            }

            if (!item.Flags.ContainsKey(MetadataKeys.FilenameKey))
            {
                throw new ArgumentException("The item must contain the filename flag, but doesnt!");
            }

            string fileName = item.Flags[MetadataKeys.FilenameKey];
            // The cast throws InvalidCastException when Data holds another type, because a
            // matching data type alone does not ensure a wrapper.
            ISystemDefinitionWrapper wrapper = (ISystemDefinitionWrapper)item.Data;
            BundleFile primaryFile = new BundleFile(fileName, wrapper.Data);
            BundleFile[] additionalFiles = wrapper.Dependencies.Select(d => new BundleFile(d.Key, d.Value)).ToArray();

            return new FileBundle(bundleType.Value, primaryFile, additionalFiles);
        }

        private static BundleType? GetBundleType(DataTypeDescriptor dataType)
        {
            if (dataType.Name == KnownDataTypes.Gll.Name && dataType.Version == KnownDataTypes.Gll.Version)
            {
                return BundleType.Gll;
            }

            if (dataType.Name == KnownDataTypes.Spk.Name && dataType.Version == KnownDataTypes.Spk.Version)
            {
                return BundleType.Spk;
            }

            if (dataType.Name == KnownDataTypes.Dll.Name && dataType.Version == KnownDataTypes.Dll.Version)
            {
                return BundleType.Dll;
            }

            // A matching name with a different version also lands here, and ToFileBundle then
            // throws.
            return null;
        }
    }
}
