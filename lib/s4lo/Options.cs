namespace s4lo
{
    /// <summary>
    /// The metadata of a store; a new store starts with an empty one.
    /// </summary>
    public class Options : IOptions
    {
    }
}
