namespace s4dtg
{
    /// <summary>
    /// Makes 2-D view sessions (022's SessionFactory).
    /// </summary>
    public interface IGridVisualizerProvider
    {
        IGridVisualizerFactory CreateSession();
    }
}
