/*
 * MEF-exported part that wraps each given route source in a new InvertedFilterProcessor.
 */
using System.ComponentModel.Composition;

namespace Licensing {
    [Export]
    internal class BindingFactory : IQueryResolver {
        public s4siso.ILevelCalculator Resolve(IRouteSource source) {
            return new InvertedFilterProcessor(source);
        }
    }
}
