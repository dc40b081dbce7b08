/*
 * Resolves a string key to image info.
 */
namespace Licensing
{
    internal interface IItemResolver
    {
        Licensing.IImageInfo Resolve(string key);
    }
}
