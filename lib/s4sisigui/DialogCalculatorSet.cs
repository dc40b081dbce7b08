using S4.SignalNetwork.Objects.Interfaces;

namespace s4sisigui
{
    /// <summary>
    /// The optimisation of the dialog run (the Paused mode's window), on the calculator factories
    /// it is handed: each run is a <see cref="FilterOptimization"/>.
    /// </summary>
    public class DialogCalculatorSet : IOptimizationFactory
    {
        private readonly IPassedCalculatorFactory passedCalculatorFactory;
        private readonly MarginCalculatorFactory marginCalculatorFactory;
        private readonly IMapCalculatorFactory mapCalculatorFactory;
        private readonly IIntersectionStateCalculatorFactory intersectionStateCalculatorFactory;
        private readonly IIntersectionCalculatorFactory intersectionCalculatorFactory;

        public DialogCalculatorSet(IPassedCalculatorFactory passedCalculatorFactory, MarginCalculatorFactory marginCalculatorFactory,
            IMapCalculatorFactory mapCalculatorFactory, IIntersectionStateCalculatorFactory intersectionStateCalculatorFactory,
            IIntersectionCalculatorFactory intersectionCalculatorFactory)
        {
            this.passedCalculatorFactory = passedCalculatorFactory;
            this.marginCalculatorFactory = marginCalculatorFactory;
            this.mapCalculatorFactory = mapCalculatorFactory;
            this.intersectionStateCalculatorFactory = intersectionStateCalculatorFactory;
            this.intersectionCalculatorFactory = intersectionCalculatorFactory;
        }

        public IOptimizationRun Start(OptimizationParameters parameters, ILevelResult areas, IReceiverSelector receivers, ILevelMeasure channels, IChannelGroupModel model, ILevelCalculator calculator, IOptimizationResults results, int activeReceiver)
        {
            return new FilterOptimization(receivers, channels, model, calculator, results);
        }
    }
}
