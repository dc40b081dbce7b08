namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The filter that ITokenReader.CreateFilter makes from the chosen blocks and a filter-set template.
    /// The program names no member of it.
    /// </summary>
    public interface hezl
    {
    }
}
