/*
 * Resolves a string key to image info, with the same signature as IItemResolver.
 */
namespace Licensing
{
    internal interface IKeyLookup
    {
        Licensing.IImageInfo Resolve(string key);
    }
}
