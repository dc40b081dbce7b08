namespace s4lo
{
    /// <summary>
    /// The layout version that a stored object is written with.
    /// </summary>
    public interface IColorPersistable
    {
        FormatVersion Descriptor { get; }
    }
}
