/*
 * Defines a factory that wraps an exported optimizer as an OptimizerFilterBase.
 */
using BRASATRA.SoundSources.DllInterfaceTypes;

namespace RemotingProxies
{
    public interface IOptimizerFactory
    {
        OptimizerFilterBase CreateOptimizer(IOptimizerWithFilterExport optimizer);
    }
}
