/*
 * Creates media info from a path string.
 */
namespace Licensing
{
    internal interface IEntryLookup
    {
        Licensing.IMediaInfo CreateFromPath(string path);
    }
}
