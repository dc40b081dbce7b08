namespace Geometry
{
    /// <summary>
    /// What EntryProviderFactory creates: an object that ObjectSerializer can load back, cache and save.
    /// </summary>
    public interface CacheItem : SerializableBase, IGeometryObject, IPersistable
    {
        void Load(ValueStoreBase store, CacheKey key, CacheStore cache);
    }
}
