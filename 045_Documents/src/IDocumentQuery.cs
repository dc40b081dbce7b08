/*
 * A provider of one IDocument with a settable filter string.
 */
namespace Documents
{
    public interface IDocumentQuery : IProvider<IDocument>
    {
        string Filter { get; set; }
    }
}
