/*
 * Creates a scanner view model for a document model.
 */
namespace Licensing
{
    internal interface IQueryFactory
    {
        Licensing.IScanner CreateViewModel(Licensing.IDocumentModel model);
    }
}
