/*
 * Exports the system of a document state.
 */
namespace Licensing
{
    internal interface IMessageSink
    {
        void ExportSystem(Licensing.IDocumentState document);
    }
}
