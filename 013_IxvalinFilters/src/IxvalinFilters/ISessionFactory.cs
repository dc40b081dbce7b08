/*
 * Declares creation of an ISession for a filter item and a filter set.
 */
namespace IxvalinFilters
{
    internal interface ISessionFactory
    {
        ISession CreateSession(IFilterItem item, IFilterSetItem filterSet);
    }
}
