/*
 * Keeps two separate mappings to CacheKey, one from UniqueId and one from any object. Each is
 * paired with a set of the CacheKeys it has handed out, so a key can be checked for use without
 * scanning the values.
 */
namespace Geometry
{
    public class KeyRegistry
    {
        private readonly System.Collections.Generic.HashSet<CacheKey> objectKeySet;

        private readonly System.Collections.Generic.Dictionary<object, CacheKey> objectKeys;

        private readonly System.Collections.Generic.HashSet<CacheKey> idKeySet;

        private readonly System.Collections.Generic.Dictionary<UniqueId, CacheKey> idKeys;

        public KeyRegistry()
        {
            idKeys = new System.Collections.Generic.Dictionary<UniqueId, CacheKey>();
            idKeySet = new System.Collections.Generic.HashSet<CacheKey>();
            objectKeys = new System.Collections.Generic.Dictionary<object, CacheKey>();
            objectKeySet = new System.Collections.Generic.HashSet<CacheKey>();
        }

        internal void AddKeyMapping(System.Collections.Generic.KeyValuePair<UniqueId, CacheKey> mapping)
        {
            // Dictionary.Add throws ArgumentException on a repeated id before the set is touched,
            // while the set silently ignores a CacheKey already present, so two ids may share one
            // key.
            idKeys.Add(mapping.Key, mapping.Value);
            idKeySet.Add(mapping.Value);
        }

        internal bool HasKey(UniqueId id)
        {
            return idKeys.ContainsKey(id);
        }

        internal bool HasId(CacheKey key)
        {
            return idKeySet.Contains(key);
        }

        internal CacheKey GetId(UniqueId id)
        {
            // Throws KeyNotFoundException for an unknown id; check HasKey first.
            return idKeys[id];
        }

        internal void AddObjectMapping(System.Collections.Generic.KeyValuePair<object, CacheKey> mapping)
        {
            objectKeys.Add(mapping.Key, mapping.Value);
            objectKeySet.Add(mapping.Value);
        }

        internal bool HasObject(object item)
        {
            // Objects are matched by their own Equals and GetHashCode.
            return objectKeys.ContainsKey(item);
        }

        internal bool HasObjectId(CacheKey key)
        {
            return objectKeySet.Contains(key);
        }

        internal CacheKey GetObjectId(object item)
        {
            return objectKeys[item];
        }
    }
}
