/*
 * Builds a query result package from record data.
 */
namespace Licensing
{
    internal interface IRecordLookup
    {
        s4sy.IQueryResult BuildPackage(Licensing.IRecordData record);
    }
}
