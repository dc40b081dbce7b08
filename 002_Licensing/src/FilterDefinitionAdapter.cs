/*
 * Adapts a filter definition to IFilterOption by storing its key as Name, its label, and the list
 * reference returned by TransferFunctions, all set once in the constructor behind private setters.
 */
using System.Collections.Generic;

namespace Licensing {
    internal class FilterDefinitionAdapter : IFilterOption {
        private string name;

        private string label;

        private IList<s4si.TransferFunction> values;
        public FilterDefinitionAdapter(BRASATRA.Focus.GUI.Interfaces.BoxInputConfigPanel.IFilterDef filterDef) {
            // The definition is checked here, before any of its members are read, with its
            // parameter name passed along.
            Validation.ArgumentGuard.ThrowIfNullNamed(filterDef, "filterDef");
            Name = filterDef.Key;
            Label = filterDef.Label;
            Values = filterDef.TransferFunctions;
        }

        public string Name {
            get {
                return name;
            }
            private set {
                name = value;
            }
        }

        public string Label {
            get {
                return label;
            }
            private set {
                label = value;
            }
        }

        public IList<s4si.TransferFunction> Values {
            get {
                return values;
            }
            private set {
                values = value;
            }
        }
    }
}
