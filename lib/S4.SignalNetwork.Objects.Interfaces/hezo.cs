namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The optimiser that IResultFactory.SelectOptimizer picks for a sound source.
    /// The program names no member of it.
    /// </summary>
    public interface hezo
    {
    }
}
