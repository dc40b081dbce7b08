/*
 * Builds an IDocument in one call from its title, root Entity, author, identifier, contact,
 * subject, language, keywords, metadata, references and pages.
 */
using System.Collections.Generic;
using s4lo;

namespace Documents
{
    public interface IDocumentFactory
    {
        IDocument Create(string title, Entity root, string author, string identifier, IContact contact, string subject, string language, IEnumerable<string> keywords, IDictionary<string, string> metadata, IEnumerable<IReference> references, IEnumerable<IPageImage> pages);
    }
}
