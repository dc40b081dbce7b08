/*
 * Declares creation of a FilterHandle from a filter item paired with a filter set.
 */
namespace IxvalinFilters
{
    internal interface IFilterCreator
    {
        FilterHandle Create(IFilterItem item, IFilterSetItem filterSet);
    }
}
