namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// A running optimisation; <see cref="nfdz"/> stops it.
    /// </summary>
    public interface hezr
    {
        void nfdz();

        /// <summary>
        /// Raised, on the run's own thread, once the run has left its results; a stopped run never raises it.
        /// </summary>
        event System.Action Finished;
    }
}
