/*
 * MEF-exported factory giving each box array model a new SubArrayAdapter as its indexed store.
 */
using System.ComponentModel.Composition;

namespace Licensing;

[Export]
internal class SubArrayAdapterFactory : IIndexedStoreFactory
{
    public IIndexedStore CreateStore(BoxArrayModel subArray)
    {
        return new SubArrayAdapter(subArray);
    }
}
