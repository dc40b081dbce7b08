/*
 * Creates system definition wrappers either from raw bytes and dependencies or from a file bundle.
 */
using System.Collections.Generic;

namespace FileBundles
{
    public interface IWrapperFactory
    {
        ISystemDefinitionWrapper CreateWrapper(byte[] data, Dictionary<string, byte[]> dependencies);

        ISystemDefinitionWrapper CreateWrapperFromBundle(IFileBundle bundle);
    }
}
