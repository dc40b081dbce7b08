/*
 * Creates a history handle for one editable item.
 */
namespace Licensing
{
    internal interface IHistoryFactory
    {
        Licensing.IHistoryHandle CreateHandle(Licensing.IEditableItem item);
    }
}
