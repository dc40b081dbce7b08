/*
 * A source counts as main exactly when it also implements IDocumentModel.
 */
namespace Licensing
{
    internal class SourceTypeFilter : ISelectable
    {
        public bool IsMainSource(IPanelModel source)
        {
            return source is IDocumentModel;
        }
    }
}
