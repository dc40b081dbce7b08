using System.Collections.Generic;

namespace s4lo
{
    /// <summary>
    /// Values under string keys: Read reads one (the default when the key is missing), Write writes one.
    /// </summary>
    public interface IDataStore
    {
        void Read<T>(KeyPath key, out T value, T defaultValue);

        /// <summary>
        /// Fills the list with the stored items, or with the default's items when the key is missing.
        /// </summary>
        void Read<T>(KeyPath key, ICollection<T> items, ICollection<T> defaultItems);

        void Write<T>(KeyPath key, T value);

        /// <summary>
        /// Reads an object that WriteObject wrote (through the type registry), or the default when the key is missing.
        /// </summary>
        void ReadObject<T>(KeyPath key, out T value, T defaultValue) where T : class, IPersistable;

        void WriteObject<T>(KeyPath key, T value) where T : IColorWriter;
    }
}
