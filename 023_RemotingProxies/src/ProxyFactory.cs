/*
 * Holds a static IOptimizerFactory, which the static constructor sets to a ProxyFactory.
 * CreateOptimizer wraps the given optimizer in a new OptimizerFilterProxy, and the Instance setter
 * lets another factory replace the default.
 */
namespace RemotingProxies
{
    using BRASATRA.SoundSources.DllInterfaceTypes;

    public class ProxyFactory: IOptimizerFactory
    {
        private static IOptimizerFactory instance;

        static ProxyFactory()
        {
            Instance = new ProxyFactory();
        }

        public OptimizerFilterBase CreateOptimizer(IOptimizerWithFilterExport optimizer)
        {
            return new OptimizerFilterProxy(optimizer);
        }

        public static IOptimizerFactory Instance
        {
            get => instance;

            set => instance = value;
        }
    }
}
