/*
 * Returns a new TransferFunctionResampler, built on a new Extrapolator, on each GetKey call.
 */
using System.ComponentModel.Composition;
using Signals;

namespace Licensing
{
    [Export]
    public class TransferFunctionResamplerFactory : IKeyProvider2
    {
        public ITransferFunctionResampler GetKey()
        {
            return new TransferFunctionResampler(new Extrapolator());
        }
    }
}
