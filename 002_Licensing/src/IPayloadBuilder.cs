/*
 * Creates a payload reader, used as an editor, for a document state.
 */
namespace Licensing
{
    internal interface IPayloadBuilder
    {
        Licensing.IPayloadReader CreateEditor(Licensing.IDocumentState document);
    }
}
