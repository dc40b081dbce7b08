/*
 * MEF-exported part that wraps each given route source in a new InverseFilterSet.
 */
using System.ComponentModel.Composition;
namespace Licensing {
    [Export]
    internal class WrapperFactory : ITemplateResolver {
        public IRouteSource Resolve(IRouteSource source) {
            return new InverseFilterSet(source);
        }
    }
}
