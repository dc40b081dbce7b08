/*
 * Presents one filter parameter as a list of options and a selected index, and writes the chosen
 * filter key back to the parameter.
 */
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Focus.GUI.Interfaces.BoxInputConfigPanel;
using s4fgi;
using Geometry;

namespace Licensing
{
    internal class FilterSelection : IBlockGroup
    {
        private readonly IFilterParameter input;

        private IList<IFilterOption> options;

        public FilterSelection(IFilterParameter input, IFilterOptionFactory filterFactory)
        {
            ArgumentGuard.ThrowIfNullNamed(input, nameof(input));
            ArgumentGuard.ThrowIfNullNamed(filterFactory, nameof(filterFactory));

            this.input = input;

            // Options are built once, in the order of input.Filters, so option i matches filter
            // key i as used by Index.
            this.Options = input.Filters.Select(filter => filterFactory.CreateOption(filter)).ToList();
        }

        public IList<IFilterOption> Options
        {
            get
            {
                return this.options;
            }

            private set
            {
                this.options = value;
            }
        }

        public int Index
        {
            get
            {
                // The index is the position of the current value among the filter keys: keys [A,
                // B, C] with value B give 1, and a value not among the keys gives -1.
                return this.input.Filters.Select(filter => filter.Key).ToList().IndexOf(this.input.Value);
            }

            set
            {
                this.input.Value = this.input.Filters.Select(filter => filter.Key).ElementAt(value);
            }
        }
    }
}
