namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// Starts an optimisation on its parameters, areas, receivers, channels and level calculator,
    /// leaving its results in <paramref name="results"/>.
    /// </summary>
    public interface IOptimizationFactory
    {
        IOptimizationRun Start(OptimizationParameters parameters, ILevelResult areas, IReceiverSelector receivers, ILevelMeasure channels, IChannelGroupModel model, ILevelCalculator calculator, IOptimizationResults results, int activeReceiver);
    }
}
