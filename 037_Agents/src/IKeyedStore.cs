/*
 * Contract for a store whose keys and values are both reference types; Get wraps its lookup in an
 * OperationResult instead of returning the value directly.
 */
using Shared;

namespace Agents
{
    public interface IKeyedStore<TKey, TValue> where TKey : class where TValue : class
    {
        void Put(TKey key, TValue value);
        OperationResult<TValue> Get(TKey key);
        void Reset();
    }
}
