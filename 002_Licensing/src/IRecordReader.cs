/*
 * Creates a query result item from media info.
 */
namespace Licensing
{
    internal interface IRecordReader
    {
        s4sy.IQueryResult CreateItem(Licensing.IMediaInfo media);
    }
}
