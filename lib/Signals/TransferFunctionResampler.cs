namespace Signals
{
    /// <summary>
    /// Resamples by unwrapping the phase, extending the spectrum to the target's range and
    /// interpolating magnitude and phase linearly at each target frequency.
    /// </summary>
    public class TransferFunctionResampler : ITransferFunctionResampler
    {
        private readonly Extrapolator extrapolator;

        public TransferFunctionResampler(Extrapolator extrapolator)
        {
            this.extrapolator = extrapolator;
        }

        public TransferFunction Resample(TransferFunction source, SignalContext target, out double unwrapError)
        {
            var interpolator = new LinearSpectrumInterpolator(extrapolator.Extend(source.Unwrap(out unwrapError), target));
            var result = new TransferFunction(target);
            for (var i = 0; i < target.Count; i++)
            {
                result[i] = interpolator.ComplexAt(target[i]);
            }
            return result;
        }
    }
}
