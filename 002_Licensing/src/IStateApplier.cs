/*
 * Applies a change from a query result, with a bool flag that controls notification.
 */
namespace Licensing
{
    internal interface IStateApplier
    {
        void ApplyChange(s4sy.IQueryResult result, bool notify);
    }
}
