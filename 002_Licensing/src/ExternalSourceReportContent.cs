using System.Collections.Generic;
using BRASATRA.Focus;
using S4.Report;

namespace Licensing
{
    /// <summary>
    /// Report section for one external (DLL) sound source: a page break, then a group titled with
    /// the source label holding the provider's own content and the source's messages.
    /// </summary>
    internal class ExternalSourceReportContent : ReportContentBase
    {
        private readonly ExternalSourceAdapter source;
        private readonly IBuilderB messagesBuilder;
        private readonly IResultBuilder resultBuilder;
        private readonly s4rep.ReportSectionFactory sectionFactory;

        public ExternalSourceReportContent(ExternalSourceAdapter source, IReadyState readyState, IBuilderB messagesBuilder, IResultBuilder resultBuilder, s4rep.ReportSectionFactory sectionFactory)
        {
            this.source = source;
            this.messagesBuilder = messagesBuilder;
            this.resultBuilder = resultBuilder;
            this.sectionFactory = sectionFactory;
        }

        protected override ICollection<ReportItem> ReportContent()
        {
            ReportHeading group = sectionFactory.CreateGroup();
            group.Title = Strings.ExportSoundSource + " - " + source.Label;
            group.Add(new ReportContentItem(new ProviderReportContent(source)));
            group.Add(new ReportContentItem(resultBuilder.CreateSection(messagesBuilder.CreateExternalSourceMessages(source))));
            return new List<ReportItem> { new ReportPageBreak(), group };
        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string> { "ExternalSource" };
        }
    }
}
