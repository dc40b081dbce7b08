/*
 * Builds caching solvers. Each Create call takes one solver from the inner factory and one cache
 * from CreateCache and wraps them in a CachedDirectSoundCalculator.
 */
using Geometry;

namespace Licensing
{
  class CachedDirectSoundCalculatorFactory : ISolverFactory
  {
    private readonly ISolverFactory directSoundCalculatorFactory;
    private readonly IBlockStoreProvider cacheFactory;

    public CachedDirectSoundCalculatorFactory(ISolverFactory directSoundCalculatorFactory, IBlockStoreProvider innerCacheFactory)
    {
      // Both dependencies must be non-null. Checking them here fails at construction rather than
      // at the first Create.
      ArgumentGuard.ThrowIfNullNamed(innerCacheFactory, nameof(innerCacheFactory));
      ArgumentGuard.ThrowIfNullNamed(directSoundCalculatorFactory, nameof(directSoundCalculatorFactory));

      this.directSoundCalculatorFactory = directSoundCalculatorFactory;
      cacheFactory = innerCacheFactory;
    }

    public ISolver Create()
    {
      return new CachedDirectSoundCalculator(directSoundCalculatorFactory.Create(), cacheFactory.CreateCache());
    }
  }
}
