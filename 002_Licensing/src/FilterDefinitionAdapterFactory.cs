/*
 * MEF-exported factory that wraps each filter definition in a new FilterDefinitionAdapter, one per
 * call.
 */
using System.ComponentModel.Composition;
using BRASATRA.Focus.GUI.Interfaces.BoxInputConfigPanel;

namespace Licensing {
    [Export]
    internal class FilterDefinitionAdapterFactory : IFilterOptionFactory {
        public IFilterOption CreateOption(IFilterDef filterDef) {
            return new FilterDefinitionAdapter(filterDef);
        }
    }
}
