namespace Geometry
{
    /// <summary>
    /// An object that writes its own fields under a key, stamped with its type version.
    /// </summary>
    public interface IPersistable : IGeometryObject
    {
        TypeVersion Version { get; }

        void Save(ValueStoreBase store, CacheKey key, KeyRegistry registry);
    }
}
