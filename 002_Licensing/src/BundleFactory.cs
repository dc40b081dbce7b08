/*
 * Wraps raw system bytes in a SystemDefinitionWrapper with an empty dependency map and returns it
 * as a persistable bundle.
 */
using FileBundles;
using s4lo;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class BundleFactory:IBlobDecoder
    {
        public s4lo.IPersistable CreateBundle(byte[] systemBytes){
            return new SystemDefinitionWrapper(systemBytes, new Dictionary<string, byte[]>());
        }
    }
}
