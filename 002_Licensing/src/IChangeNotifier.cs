/*
 * Receives a report that an object changed, with the kind of change.
 */
namespace Licensing
{
    public interface IChangeNotifier
    {
        void NotifyChange(ChangeKind kind);
    }
}
