/*
 * Creates a disposable validation-message source for a provider.
 */
namespace Licensing
{
    internal interface IHandleFactoryF
    {
        Licensing.IDisposableSource Create(Licensing.IProvider source);
    }
}
