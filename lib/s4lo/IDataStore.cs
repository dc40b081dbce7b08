using System.Collections.Generic;

namespace s4lo
{
    /// <summary>
    /// Values under string keys: xtqq reads one (the default when the key is missing), xtou writes one.
    /// </summary>
    public interface IDataStore
    {
        void xtqq<T>(KeyPath key, out T value, T defaultValue);

        /// <summary>
        /// Fills the list with the stored items, or with the default's items when the key is missing.
        /// </summary>
        void xtqq<T>(KeyPath key, List<T> items, List<T> defaultItems);

        void xtou<T>(KeyPath key, T value);
    }
}
