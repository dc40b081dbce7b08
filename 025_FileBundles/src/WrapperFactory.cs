/*
 * Builds system definition wrappers from raw parts or from a bundle, mapping the primary file's
 * bytes to Data and each additional file's name to its bytes.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace FileBundles
{
    [Export]
    public class WrapperFactory : IWrapperFactory
    {
        public ISystemDefinitionWrapper CreateWrapper(byte[] data, Dictionary<string, byte[]> dependencies)
        {
            return new SystemDefinitionWrapper(data, dependencies);
        }

        public ISystemDefinitionWrapper CreateWrapperFromBundle(IFileBundle bundle)
        {
            Dictionary<string, byte[]> dependencies = new Dictionary<string, byte[]>();
            foreach (IBundleFile file in bundle.AdditionalFiles)
            {
                // Dictionary.Add throws ArgumentException on a repeated file name, so a bundle
                // with two additional files of the same name cannot be wrapped.
                dependencies.Add(file.FileName, file.Data);
            }

            return new SystemDefinitionWrapper(bundle.PrimaryFile.Data, dependencies);
        }
    }
}
