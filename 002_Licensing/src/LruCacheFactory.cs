/*
 * Decorates any given block store with an LruCache in front of it.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export(typeof(IStoreChain))]
    class LruCacheFactory : IStoreChain
    {
        public IBlockStore Wrap(IBlockStore innerCache)
        {
            return new LruCache(innerCache);
        }
    }
}
