/*
 * Tells whether the system in a query result item is licensed.
 */
namespace Licensing
{
    internal interface IItemFilter
    {
        bool IsSystemLicensed(s4sy.IQueryResult item);
    }
}
