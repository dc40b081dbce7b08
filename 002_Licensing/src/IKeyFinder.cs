/*
 * Gets image info for a string key.
 */
namespace Licensing
{
    internal interface IKeyFinder
    {
        Licensing.IImageInfo Get(string key);
    }
}
