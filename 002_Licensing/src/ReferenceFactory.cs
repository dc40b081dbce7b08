/*
 * Wraps the given block list in a new TransferFunctionChannels on each call.
 */
using System.ComponentModel.Composition;
namespace Licensing {
    [Export]
    internal class ReferenceFactory : ITemplateSource {
        public IRouteSource GetTemplate(IBlockList blocks) {
            return new TransferFunctionChannels(blocks);
        }
    }
}
