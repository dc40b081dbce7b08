/*
 * Wraps the report library's section factory so that each message source is rendered as a
 * MessageSummarySection built with that factory.
 */
using System.ComponentModel.Composition;
using S4.Report;

namespace Licensing
{
    internal class ReportSectionFactory : IResultBuilder
    {
        private readonly s4rep.ReportSectionFactory elementFactory;

        public ReportSectionFactory(s4rep.ReportSectionFactory elementFactory)
        {
            this.elementFactory = elementFactory;
        }

        public ReportContentBase CreateSection(IDisposableSource messagesProvider)
        {
            return new MessageSummarySection(messagesProvider, elementFactory);
        }
    }
}
