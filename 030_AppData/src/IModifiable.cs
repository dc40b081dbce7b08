using System.ComponentModel;

namespace App.Data
{
    /// <summary>
    /// Tracks unsaved edits through IsDirty and raises Modified.
    /// </summary>
    public interface IModifiable
    {
        bool IsDirty { get; set; }
        /// <summary>
        /// Happens when property changes.
        /// </summary>
        event PropertyChangedEventHandler Modified;

        /// <summary>
        /// Load, Save and Reset all pass untyped objects.
        /// </summary>
        object Load();
        /// <summary>
        /// Gets layout control parameter.
        /// </summary>
        /// <param name="key">Parameter name.</param>
        /// <returns>Parameter.</returns>
        object Lookup(string key);
        void Save(object value);
        void Reset(object value);
    }
}
