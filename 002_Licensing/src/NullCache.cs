/*
 * Provides a block store that stores nothing, so Get always returns None and Set discards its
 * input, plus an exported factory that creates a new one per call.
 */
using S4.Core;
using System.ComponentModel.Composition;

namespace Licensing
{
    class NullCache : IBlockStore
    {
        public Optional<SpectrumResult> Get(long key)
        {
            return Optional<SpectrumResult>.None();
        }

        public void Set(long key, SpectrumResult result)
        {
            // no caching
        }
    }

    [Export(typeof(IStoreSource))]
    class NullCacheFactory : IStoreSource
    {
        public IBlockStore CreateNullCache()
        {
            return new NullCache();
        }
    }
}
