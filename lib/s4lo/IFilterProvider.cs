namespace s4lo
{
    /// <summary>
    /// A stored model that hands out its filter processors (002's sound-source network model gives
    /// its network's filters; the virtual-DSP output filter access writes into them by position).
    /// </summary>
    public interface IFilterProvider<T> where T : class, ProcessorArrays.IChangeNotifier
    {
        ProcessorArrays.ProcessorArray<T> OutputFilterProcessors { get; }
    }
}
