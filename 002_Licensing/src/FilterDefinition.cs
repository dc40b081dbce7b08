/*
 * Adapts an InputFilter into an IFilterDef. The constructor rejects null, copies the key and
 * label, and takes a snapshot of the transfer function values. The setters are private, so the
 * values are fixed after construction, and ToString returns the label.
 */
namespace Licensing
{
    using System.Collections.Generic;
    using System.Linq;
    using BRASATRA.Focus.GUI.Interfaces.BoxInputConfigPanel;
    using Signals;
    using s4sogll;

    internal class FilterDefinition : IFilterDef
    {
        private string key;
        private string label;
        private System.Collections.Generic.IList<s4si.TransferFunction> transferFunctions;

        public FilterDefinition(InputFilter filterDefinition)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(filterDefinition, "filterDefinition");
            this.Key = filterDefinition.Key;
            this.Label = filterDefinition.Label;
            // ToList makes a separate list of the entries' Value parts in source order, so later
            // changes to the source collection do not show here.
            this.TransferFunctions = filterDefinition.TransferFunctions.Select(entry => entry.Value).ToList();
        }

        public string Key
        {
            get
            {
                return this.key;
            }

            private set
            {
                this.key = value;
            }
        }

        public string Label
        {
            get
            {
                return this.label;
            }

            private set
            {
                this.label = value;
            }
        }

        public System.Collections.Generic.IList<s4si.TransferFunction> TransferFunctions
        {
            get
            {
                return this.transferFunctions;
            }

            private set
            {
                this.transferFunctions = value;
            }
        }

        public override string ToString()
        {
            return this.Label;
        }
    }
}
