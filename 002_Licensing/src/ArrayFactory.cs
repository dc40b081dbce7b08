/*
 * MEF-exported builder that wraps each box array model in a new SoundSourceProxy, passing along
 * the resolver and indexed-store factory it received at construction.
 */
using System.ComponentModel.Composition;

namespace Licensing;

[Export]
internal class ArrayFactory : IModelBuilder
{
    private readonly IResolver3 resolver;
    private readonly IIndexedStoreFactory storeFactory;

    public ArrayFactory(IResolver3 eventAggregator, IIndexedStoreFactory soundSourceDllInterfaceFactory)
    {
        resolver = eventAggregator;
        storeFactory = soundSourceDllInterfaceFactory;
    }

    public IProjectSession CreateSession(BoxArrayModel soundSource)
    {
        return new SoundSourceProxy(soundSource, resolver, storeFactory);
    }
}
