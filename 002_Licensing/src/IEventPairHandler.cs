/*
 * Shows or closes a progress display; IPairedProcessor creates it from an IEventPair.
 */
namespace Licensing
{
    internal interface IEventPairHandler<T>
    {
        void ShowProgress();
        void CloseProgress();
    }
}
