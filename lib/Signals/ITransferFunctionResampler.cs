namespace Signals
{
    /// <summary>
    /// Resamples a transfer function onto another frequency grid (002 also calls it s4si.FilterSet).
    /// </summary>
    public interface ITransferFunctionResampler
    {
        /// <summary>
        /// The function read on the target grid; unwrapError is the phase unwrapping error of the source.
        /// </summary>
        TransferFunction Resample(TransferFunction source, SignalContext target, out double unwrapError);
    }
}
