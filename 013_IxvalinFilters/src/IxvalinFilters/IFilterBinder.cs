/*
 * Declares one operation that binds a filter item to a string passed as statid.
 */
namespace IxvalinFilters
{
    internal interface IFilterBinder
    {
        void Bind(IFilterItem item, string statid);
    }
}
