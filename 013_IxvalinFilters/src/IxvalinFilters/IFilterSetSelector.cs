/*
 * Declares selection of a filter set by its Model FilterSetTypes value.
 */
namespace IxvalinFilters
{
    internal interface IFilterSetSelector
    {
        void SelectFilterSet(IXVALIN.Filters.Model.FilterSetTypes setToRefresh);
    }
}
