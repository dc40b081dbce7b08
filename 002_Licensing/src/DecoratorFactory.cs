/*
 * MEF-exported part that combines a route source, filter set and template into a new
 * ResamplingFilterSet.
 */
using System.ComponentModel.Composition;
namespace Licensing {
    [Export]
    internal class DecoratorFactory : ITemplateMerger {
        public IRouteSource Merge(IRouteSource source, s4si.ITransferFunctionResampler filterSet, s4si.SignalContext template) {
            return new ResamplingFilterSet(source, filterSet, template);
        }
    }
}
