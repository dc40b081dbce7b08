/*
 * Builds a disposable message source from an external source adapter.
 */
namespace Licensing
{
    internal interface IBuilderB
    {
        Licensing.IDisposableSource CreateExternalSourceMessages(Licensing.ExternalSourceAdapter source);
    }
}
