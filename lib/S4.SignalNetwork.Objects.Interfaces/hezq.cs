namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// An optimiser, as IResultProvider2.CreateOptimizer makes it and IFinishStepFactory.CreateHandler finishes it.
    /// The program names no member of it.
    /// </summary>
    public interface hezq
    {
    }
}
