/*
 * Creates a new ReportDocument on each call, and all documents share the injected table factory.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class ReportDocumentFactory : IFactory
    {
        private ITableFactory tableFactory;

        public ReportDocumentFactory(ITableFactory tableFactory)
        {
            this.tableFactory = tableFactory;
        }

        public ReportDocument CreateDocument()
        {
            return new ReportDocument(tableFactory);
        }
    }
}
