namespace ProcessorArrays
{
    /// <summary>
    /// Base of the filter processors (FilterProcessor); it adds nothing the processors call.
    /// </summary>
    public abstract class ProcessorBase
    {
    }
}
