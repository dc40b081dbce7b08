using S4.SignalNetwork.Objects.Interfaces;

namespace s4sisigui
{
    /// <summary>
    /// The FIR optimisation of a sound source, on the calculator factories it is handed: each run
    /// is a <see cref="FilterOptimization"/>.
    /// </summary>
    public class CalculatorSet : IOptimizationFactory
    {
        private readonly IMapPositionCalculatorFactory mapPositionCalculatorFactory;
        private readonly IMapColorCalculatorFactory mapColorCalculatorFactory;
        private readonly ILoadCalculatorFactory loadCalculatorFactory;
        private readonly IIntersectionStateCalculatorFactory intersectionStateCalculatorFactory;
        private readonly IIntersectionCalculatorFactory intersectionCalculatorFactory;
        private readonly IMapCalculatorFactory mapCalculatorFactory;
        private readonly IPassedCalculatorFactory passedCalculatorFactory;
        private readonly INodeCalculatorFactory nodeCalculatorFactory;
        private readonly ISplineCalculatorFactory splineCalculatorFactory;
        private readonly SplineSolverFactory splineSolverFactory;

        public CalculatorSet(IMapPositionCalculatorFactory mapPositionCalculatorFactory, IMapColorCalculatorFactory mapColorCalculatorFactory,
            ILoadCalculatorFactory loadCalculatorFactory, IIntersectionStateCalculatorFactory intersectionStateCalculatorFactory,
            IIntersectionCalculatorFactory intersectionCalculatorFactory, IMapCalculatorFactory mapCalculatorFactory,
            IPassedCalculatorFactory passedCalculatorFactory, INodeCalculatorFactory nodeCalculatorFactory,
            ISplineCalculatorFactory splineCalculatorFactory, SplineSolverFactory splineSolverFactory)
        {
            this.mapPositionCalculatorFactory = mapPositionCalculatorFactory;
            this.mapColorCalculatorFactory = mapColorCalculatorFactory;
            this.loadCalculatorFactory = loadCalculatorFactory;
            this.intersectionStateCalculatorFactory = intersectionStateCalculatorFactory;
            this.intersectionCalculatorFactory = intersectionCalculatorFactory;
            this.mapCalculatorFactory = mapCalculatorFactory;
            this.passedCalculatorFactory = passedCalculatorFactory;
            this.nodeCalculatorFactory = nodeCalculatorFactory;
            this.splineCalculatorFactory = splineCalculatorFactory;
            this.splineSolverFactory = splineSolverFactory;
        }

        public IOptimizationRun Start(OptimizationParameters parameters, ILevelResult areas, IReceiverSelector receivers, ILevelMeasure channels, IChannelGroupModel model, ILevelCalculator calculator, IOptimizationResults results, int activeReceiver)
        {
            return new FilterOptimization(receivers, channels, model, calculator, results);
        }
    }
}
