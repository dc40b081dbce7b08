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
        void xtqq<T>(KeyPath key, ICollection<T> items, ICollection<T> defaultItems);

        void xtou<T>(KeyPath key, T value);

        /// <summary>
        /// Reads an object that xtnb wrote (through the type registry), or the default when the key is missing.
        /// </summary>
        void xtox<T>(KeyPath key, out T value, T defaultValue) where T : class, IPersistable;

        void xtnb<T>(KeyPath key, T value) where T : IColorWriter;
    }
}
