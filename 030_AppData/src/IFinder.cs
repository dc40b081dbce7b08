namespace App.Data
{
    /// <summary>
    /// Lookup store with a separately reported size and capacity.
    /// </summary>
    public interface IFinder
    {
        /// <summary>
        /// Gets layout property by its name.
        /// </summary>
        /// <param name="key">Property name.</param>
        /// <returns>Property value.</returns>
        object Find(string key);
        /// <summary>
        /// Values are added untyped; Find takes a string key.
        /// </summary>
        void Add(object value);
        int Size();
        int Capacity();
    }
}
