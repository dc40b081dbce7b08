namespace s4lo
{
    /// <summary>
    /// The metadata that a store carries (PropertyStore.Metadata).
    /// </summary>
    public interface IOptions
    {
    }
}
