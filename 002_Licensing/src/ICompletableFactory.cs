/*
 * Creates an ICompletable for a document state; its ShowDialog can then be called.
 */
namespace Licensing
{
    internal interface ICompletableFactory
    {
        Licensing.ICompletable Create(Licensing.IDocumentState document);
    }
}
