/*
 * Declares a parameterless delegate that returns a CacheItem each time it is invoked.
 */
namespace Geometry
{
    public delegate CacheItem EntryProviderFactory();
}
