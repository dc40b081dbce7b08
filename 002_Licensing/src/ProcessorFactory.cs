/*
 * MEF-exported factory that builds a FilterChannelGroup per call from the processor view, source
 * and metrics, passing each the same route factory and channel factory injected at construction.
 */
using System.ComponentModel.Composition;
namespace Licensing {
    [Export]
    internal class ProcessorFactory : IMeasureFactory {
        private readonly IRouteFactory2 routeFactory;
        private readonly s4siso.IChannelFactory calculator;
        public ProcessorFactory(IRouteFactory2 routeFactory, s4siso.IChannelFactory calculator) {
            this.routeFactory = routeFactory;
            this.calculator = calculator;
        }
        public s4siso.ILevelMeasure CreateMeasure(s4sin.IProcessor view, ISoundSourceItem source, IMetrics metrics) {
            return new FilterChannelGroup(view, source, metrics, routeFactory, calculator);
        }
    }
}
