/*
 * Builds a new SpectrumSample on each GetSpan call from the injected document's four contexts,
 * read at the time of the call.
 */
using System.ComponentModel.Composition;
namespace Licensing {
    [Export]
    internal class ConfigurationContextProvider : ISpanSource {
        private readonly IDocumentState document;
        public ConfigurationContextProvider(IDocumentState document) {
            this.document = document;
        }
        public IMetrics GetSpan() {
            return new SpectrumSample(document.OriginContext, document.ContextA, document.ContextB, document.RenderContext);
        }
    }
}
