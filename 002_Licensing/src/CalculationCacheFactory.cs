/*
 * Exported through MEF as the block store source, this factory builds a new MemoryMappedCache on
 * each CreateCache call from the injected pool provider and configuration, so every cache gets its
 * own block pool.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export(typeof(IBlockStoreSource))]
    class CalculationCacheFactory : IBlockStoreSource
    {
        private readonly IBlockPoolProvider poolProvider;
        private readonly IMetricSet configuration;

        public CalculationCacheFactory(IBlockPoolProvider poolProvider, IMetricSet configuration)
        {
            this.poolProvider = poolProvider;
            this.configuration = configuration;
        }

        public IBlockStore CreateCache()
        {
            return new MemoryMappedCache(poolProvider, configuration);
        }
    }
}
