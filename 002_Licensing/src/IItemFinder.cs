/*
 * Reads a record bundle from a path string.
 */
namespace Licensing
{
    internal interface IItemFinder
    {
        Licensing.IRecordData ReadBundle(string path);
    }
}
