using s4ut;

namespace Licensing
{
  class CachedDirectSoundCalculatorFactory : ISolverFactory
  {
    private readonly ISolverFactory directSoundCalculatorFactory;
    private readonly IBlockStoreProvider cacheFactory;

    public CachedDirectSoundCalculatorFactory(ISolverFactory directSoundCalculatorFactory, IBlockStoreProvider innerCacheFactory)
    {
      ArgumentGuard.NotNull(innerCacheFactory, nameof(innerCacheFactory));
      ArgumentGuard.NotNull(directSoundCalculatorFactory, nameof(directSoundCalculatorFactory));

      this.directSoundCalculatorFactory = directSoundCalculatorFactory;
      cacheFactory = innerCacheFactory;
    }

    /// <summary>
    /// Every solver gets its own new cache from the provider.
    /// </summary>
    public ISolver Create()
    {
      return new CachedDirectSoundCalculator(directSoundCalculatorFactory.Create(), cacheFactory.CreateCache());
    }
  }
}
