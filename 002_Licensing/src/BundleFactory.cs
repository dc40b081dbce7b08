using s4fs;
using s4lo;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class BundleFactory:IBlobDecoder
    {
        /// <summary>
        /// Creates a bundle with no additional files.
        /// </summary>
        public FileBundleSource CreateBundle(byte[] systemBytes){
            return new FileBundle(systemBytes, new Dictionary<string, byte[]>());
        }
    }
}
