/*
 * Declares resolution of a FilterResult from an IFilterPanel.
 */
namespace IxvalinFilters
{
    internal interface IResultResolver
    {
        FilterResult Resolve(IFilterPanel panel);
    }
}
