namespace s4sisigui
{
    /// <summary>
    /// The map calculator factory a sound source hands on to its optimiser's calculator sets
    /// (ExternalSourceAdapter). No member is called on it.
    /// </summary>
    public interface IMapCalculatorFactory
    {
    }
}
