/*
 * Builds one filter selection block for each parameter of each state's Clock in
 * linearrayProperties. Blocks are flattened in state order, then parameter order, so two states
 * with three parameters each give six blocks.
 */
using System.Collections.Generic;
using System.Linq;
using Geometry;

namespace Licensing
{
    internal class LinearArrayChannels : IBlockList
    {
        private IList<IBlockGroup> blocks;

        public LinearArrayChannels(IBlockFactory2 filterSelectionFactory, IStatusSource3 linearrayProperties)
        {
            ArgumentGuard.ThrowIfNullNamed(filterSelectionFactory, nameof(filterSelectionFactory));
            ArgumentGuard.ThrowIfNullNamed(linearrayProperties, nameof(linearrayProperties));

            this.Blocks = linearrayProperties.States.SelectMany(state => state.Clock.Parameters).Select(input => filterSelectionFactory.CreateBlock(input)).ToList();
        }

        public IList<IBlockGroup> Blocks
        {
            get
            {
                return this.blocks;
            }

            private set
            {
                this.blocks = value;
            }
        }
    }
}
