/*
 * Memoizes loader results by the hash of a bundle's content, so bundles with the same hash get the
 * same ILoadResult from the inner factory, which runs once per hash. Failed results are cached as
 * well, and entries are never removed while the factory lives.
 */
using FileBundles;
using Geometry;

using System.Collections.Generic;

namespace SpeakerProfiles
{
    [S4SingletonApplicationScope]
    public class CachingLoaderFactory : ILoaderFactory
    {
        private readonly ILoaderFactory innerFactory;
        private readonly IBundleHasher keyProvider;

        private readonly Dictionary<string, ILoadResult> cache = new Dictionary<string, ILoadResult>();

        public CachingLoaderFactory(ILoaderFactory innerFactory, IBundleHasher keyProvider)
        {
            this.innerFactory = innerFactory;
            this.keyProvider = keyProvider;
        }

        public ILoadResult CreateLoader(IFileBundle file)
        {
            string key = keyProvider.ComputeHash(file);

            if (!cache.ContainsKey(key))
                cache.Add(key, innerFactory.CreateLoader(file));

            return cache[key];
        }
    }
}
