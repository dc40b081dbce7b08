namespace s4sy
{
    /// <summary>
    /// A change that the server makes to one item of the library: it stores the item (replacing the
    /// one with the same hash) or removes it.
    /// </summary>
    public interface ICommandObject
    {
        bool Removes { get; }
    }
}
