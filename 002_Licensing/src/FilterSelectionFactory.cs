/*
 * Creates a FilterSelection for each filter parameter. Every selection gets the same option
 * factory that this factory received at construction, and that factory must not be null.
 */
using System.ComponentModel.Composition;
using s4fgi;
using Geometry;

namespace Licensing
{
    [Export]
    internal class FilterSelectionFactory : IBlockFactory2
    {
        private readonly IFilterOptionFactory filterFactory;

        public FilterSelectionFactory(IFilterOptionFactory filterFactory)
        {
            ArgumentGuard.ThrowIfNullNamed(filterFactory, nameof(filterFactory));

            this.filterFactory = filterFactory;
        }

        public IBlockGroup CreateBlock(IFilterParameter input)
        {
            return new FilterSelection(input, this.filterFactory);
        }
    }
}
