/*
 * Exposes a wrapped IOptimizationEngine's preferred engine identifier through an object marshaled
 * by reference, reading it from the wrapped instance on every access.
 */
namespace RemotingProxies;

using BRASATRA.SoundSources.DllInterfaceTypes;

public class OptimizationEngineProxy : System.MarshalByRefObject,
    IOptimizationEngine
{
    private IOptimizationEngine optimizationEngine;

    public OptimizationEngineProxy(IOptimizationEngine reference)
    {
        this.optimizationEngine = reference;
    }

    public string PreferredOptimizationEngineUniqueIdentifier
    {
        get
        {
            return optimizationEngine.PreferredOptimizationEngineUniqueIdentifier;
        }
    }
}
