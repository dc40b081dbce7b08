/*
 * Keeps two dictionaries keyed by CacheKey, one for CacheItem entries and one for plain objects;
 * lookups match keys by serialized text.
 */
using System.Collections.Generic;

namespace Geometry
{
    public class CacheStore
    {
        private readonly Dictionary<CacheKey, object> objectValues;

        private readonly Dictionary<CacheKey, CacheItem> entries;

        public CacheStore()
        {
            entries = new Dictionary<CacheKey, CacheItem>();
            objectValues = new Dictionary<CacheKey, object>();
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so callers change the store directly.
        /// </summary>
        internal Dictionary<CacheKey, CacheItem> Entries
        {
            get
            {
                return entries;
            }
        }

        internal Dictionary<CacheKey, object> ObjectValues
        {
            get
            {
                return objectValues;
            }
        }
    }
}
