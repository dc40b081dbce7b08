/*
 * Declares an update of one numbered column with a status string and content.
 */
namespace IxvalinFilters
{
    internal interface IFilterUpdater
    {
        void Update(int column, string status, string content);
    }
}
