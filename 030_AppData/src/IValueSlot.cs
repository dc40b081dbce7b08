using S4.Core;

namespace App.Data
{
    /// <summary>
    /// Slot for an edited value, untyped on both get and set, so callers must cast.
    /// </summary>
    public interface IValueSlot
    {
        /// <summary>
        /// Gets editing property.
        /// </summary>
        /// <returns>Property.</returns>
        object GetValue();
        /// <summary>
        /// Sets editing property.
        /// </summary>
        /// <param name="value">Property.</param>
        void SetValue(object value);
        /// <summary>
        /// Start and length are plain ints with no stated range here.
        /// </summary>
        int GetStart();
        int GetLength();
    }
}
