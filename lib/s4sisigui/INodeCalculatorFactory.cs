namespace s4sisigui
{
    /// <summary>
    /// The node calculator factory a sound source hands on to its optimiser's calculator set
    /// (ExternalSourceAdapter; SoundSourceFactory2 passes it through). No member is called on it.
    /// </summary>
    public interface INodeCalculatorFactory
    {
    }
}
