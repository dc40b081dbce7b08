/*
 * Loads a plugin of reference type T from bytes and returns it wrapped in an Optional rather than
 * as a bare T.
 */
namespace Licensing
{
    internal interface IDataLoader
    {
        s4co.Optional<T> LoadPlugin<T>(byte[] data) where T : class;
    }
}
