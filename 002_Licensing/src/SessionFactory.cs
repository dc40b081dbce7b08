/*
 * Each GetEntry call builds a fresh DocumentSession from the injected document and span source, so
 * every entry reflects the document as it is at that call.
 */
using System.ComponentModel.Composition;
namespace Licensing {
    [Export]
    internal class SessionFactory : ICacheEntryProvider {
        private readonly IDocumentState document;
        private readonly ISpanSource spanSource;
        public SessionFactory(IDocumentState document, ISpanSource spanSource) {
            this.document = document;
            this.spanSource = spanSource;
        }
        public ICacheEntry GetEntry() {
            return new DocumentSession(document, spanSource);
        }
    }
}
