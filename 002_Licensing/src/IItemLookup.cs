/*
 * Creates image info from media info.
 */
namespace Licensing
{
    internal interface IItemLookup
    {
        Licensing.IImageInfo Create(Licensing.IMediaInfo media);
    }
}
