namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// A running optimisation; <see cref="nfdz"/> stops it.
    /// </summary>
    public interface hezr
    {
        void nfdz();
    }
}
