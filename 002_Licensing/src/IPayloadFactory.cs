/*
 * Creates a disposable messages view model for a message source.
 */
namespace Licensing
{
    internal interface IPayloadFactory
    {
        Licensing.IPayloadHandle CreateMessagesViewModel(Licensing.IDisposableSource messages);
    }
}
