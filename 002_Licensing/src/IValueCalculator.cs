/*
 * Computes element spacing as a double for a document model.
 */
namespace Licensing
{
    internal interface IValueCalculator
    {
        double ComputeElementSpacing(IDocumentModel model);
    }
}
