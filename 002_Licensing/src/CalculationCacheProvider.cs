/*
 * Builds a block store for calculations and picks its backing store from the free space in the
 * temp folder. CreateCache asks HasEnoughFreeSpace, then takes either a file-system pooled cache
 * or a null cache, and in both branches passes it through the store chain's Wrap, so callers
 * always receive the wrapped form.
 */
using Geometry;
using System.ComponentModel.Composition;

namespace Licensing
{
    /// <summary>
    /// Class to build new memory pooled cache.
    /// </summary>
    [Export]
    internal class CalculationCacheProvider : IBlockStoreProvider
    {

        /// <summary>
        /// Free space that must remain after ThirdId is subtracted; the comparison is strictly
        /// greater, so a remainder of exactly this amount still selects the null cache.
        /// </summary>
        private const int MinimumFreeBytes = 1000000000;
        private readonly IStoreChain _smartMemoryPooledCacheFactory;
        private readonly IBlockStoreSource _fileSystemPooledCacheFactory;
        private readonly IStoreSource _nullCacheFactory;
        private readonly INamedMetric _tempFolderInformation;
        
        private readonly IMetricSet _calculationCachingConfiguration;

        /// <summary>
        /// Every argument is null-checked before any field is assigned, so a failed check throws
        /// before a partly built provider exists.
        /// </summary>
        public CalculationCacheProvider(IStoreChain smartMemoryPooledCacheFactory, IBlockStoreSource fileSystemPooledCacheFactory, IStoreSource nullCacheFactory, INamedMetric tempFolderInformation, IMetricSet calculationCachingConfiguration)
        {
            ArgumentGuard.ThrowIfNullNamed(smartMemoryPooledCacheFactory, "smartMemoryPooledCacheFactory");
            ArgumentGuard.ThrowIfNullNamed(fileSystemPooledCacheFactory, "fileSystemPooledCacheFactory");
            ArgumentGuard.ThrowIfNullNamed(nullCacheFactory, "nullCacheFactory");
            ArgumentGuard.ThrowIfNullNamed(calculationCachingConfiguration, "calculationCachingConfiguration");
            ArgumentGuard.ThrowIfNullNamed(tempFolderInformation, "tempFolderInformation");
            _smartMemoryPooledCacheFactory = smartMemoryPooledCacheFactory;
            _fileSystemPooledCacheFactory = fileSystemPooledCacheFactory;
            _nullCacheFactory = nullCacheFactory;
            _tempFolderInformation = tempFolderInformation;
            _calculationCachingConfiguration = calculationCachingConfiguration;
        }

        public IBlockStore CreateCache()
        {
            if (HasEnoughFreeSpace())
            {
                return _smartMemoryPooledCacheFactory.Wrap(_fileSystemPooledCacheFactory.CreateCache());
            }

            return _smartMemoryPooledCacheFactory.Wrap(_nullCacheFactory.CreateNullCache());
        }
        
        private bool HasEnoughFreeSpace()
        {
            // Example: with ThirdId 21474836480 from CacheLimits and 23000000000 free, 23000000000
            // - 21474836480 = 1525163520 > MinimumFreeBytes, so the file-system cache is used;
            // with 22000000000 free the remainder of 525163520 falls short and the null cache is
            // chosen.
            return _tempFolderInformation.AvailableFreeSpace - _calculationCachingConfiguration.ThirdId > MinimumFreeBytes;
        }
    }
}
