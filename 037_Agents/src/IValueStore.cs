/*
 * Like IKeyedStore, but the key type has no constraint; Fetch reports through OperationResult, and
 * Discard takes no key.
 */
using Shared;

namespace Agents
{
    public interface IValueStore<TKey, TValue> where TValue : class
    {
        void Store(TKey key, TValue value);
        OperationResult<TValue> Fetch(TKey key);
        void Discard();

    }
}
