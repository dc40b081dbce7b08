namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// A running optimisation; <see cref="Stop"/> stops it.
    /// </summary>
    public interface IOptimizationRun
    {
        void Stop();

        /// <summary>
        /// Raised, on the run's own thread, once the run has left its results; a stopped run never raises it.
        /// </summary>
        event System.Action Finished;
    }
}
