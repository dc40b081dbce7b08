namespace Shared
{
    /// <summary>
    /// The outcome of a lookup (IKeyedStore.Get, IValueStore.Fetch): the value found, or the default
    /// value when there was none.
    /// </summary>
    public class OperationResult<T>
    {
        public OperationResult(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
