namespace s4lo
{
    /// <summary>
    /// The type name under which a stored object is registered; it is written with the object.
    /// </summary>
    public interface IColorDescribable
    {
        string SerializationName { get; }
    }
}
