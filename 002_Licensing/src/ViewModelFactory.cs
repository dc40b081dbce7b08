/*
 * MEF-exported factory that builds a new LinearArrayChannels for the given status source, passing
 * along the block factory injected at construction.
 */
using System.ComponentModel.Composition;
namespace Licensing {
    [Export]
    internal class ViewModelFactory : IBlockListProvider {
        private readonly IBlockFactory2 blockFactory;
        public ViewModelFactory(IBlockFactory2 blockFactory) {
            this.blockFactory = blockFactory;
        }
        public IBlockList GetBlockList(IStatusSource3 status) {
            return new LinearArrayChannels(blockFactory, status);
        }
    }
}
