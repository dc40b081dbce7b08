using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class OptimizationPreconditionStateFactory : IFlowFactory
    {
        public IFlowScope CreateState(IEditableSoundSource source)
        {
            return new OptimizationPreconditionState(source);
        }
    }
}
