/*
 * Creates a progress handler for a progress pair of type T.
 */
namespace Licensing
{
    internal interface IPairedProcessor<T>
    {
        Licensing.IEventPairHandler<T> Create(Licensing.IEventPair<T> progress);
    }
}
