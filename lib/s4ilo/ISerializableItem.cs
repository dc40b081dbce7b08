namespace s4ilo
{
    /// <summary>
    /// Marks an item that is stored through IPersistable in a serialised dictionary.
    /// </summary>
    public interface ISerializableItem
    {
    }
}
