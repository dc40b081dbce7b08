namespace s4lo
{
    /// <summary>
    /// An object that the registry writes: its identity, type name and version, then its own values.
    /// </summary>
    public interface IColorWriter : IPersistable, IColorDescribable, IColorPersistable
    {
        void Save(IDataStore store, KeyPath path, SaveState state);
    }
}
