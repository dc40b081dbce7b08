using System.Collections.Concurrent;

namespace S4.Core
{
    /// <summary>
    /// Values kept under their keys, safe to use from several threads at once; a key added again
    /// takes the newer value.
    /// </summary>
    public class ConcurrentCache<TKey, TValue>
    {
        private readonly ConcurrentDictionary<TKey, TValue> values = new ConcurrentDictionary<TKey, TValue>();

        /// <summary>
        /// The value under the key, or none.
        /// </summary>
        public Optional<TValue> TryGet(TKey key)
        {
            TValue value;
            return values.TryGetValue(key, out value) ? Optional<TValue>.Some(value) : Optional<TValue>.None();
        }

        public void Add(TKey key, TValue value)
        {
            values[key] = value;
        }

        public void Clear()
        {
            values.Clear();
        }
    }
}
