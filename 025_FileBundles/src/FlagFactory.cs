/*
 * Builds the filename flag whose key BundleConverter requires to name a bundle's primary file.
 */
using System.ComponentModel.Composition;

namespace FileBundles
{
    [Export]
    public class FlagFactory : IFlagFactory
    {
        public ItemFlag CreateFilenameFlag(string fileName)
        {
            return new ItemFlag(MetadataKeys.FilenameKey, fileName);
        }
    }
}
