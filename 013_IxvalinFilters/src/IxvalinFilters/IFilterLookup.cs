/*
 * Declares lookup of a FilterPair by string key and composition of a name from a key and content.
 */
namespace IxvalinFilters
{
    internal interface IFilterLookup
    {
        FilterPair FindFilter(string key);
        string ComposeName(string key, string content);
    }
}
