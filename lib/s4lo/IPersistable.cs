namespace s4lo
{
    /// <summary>
    /// An object that a store can rebuild: the registry creates it by its type name and loads it.
    /// </summary>
    public interface IPersistable
    {
        /// <summary>
        /// The identity of the instance, so that one instance referred to twice is stored once.
        /// </summary>
        s4co.ObjectId Id { get; }

        void Load(IDataStore store, KeyPath path, LoadState state);
    }
}
