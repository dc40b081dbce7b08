/*
 * Produces the global filter section for the document's sound group network, but only in expert
 * mode; otherwise it adds no items. In expert mode the content is one heading. Its children are
 * the settings table with a chart beside it, followed by the filter summaries.
 */
namespace Licensing
{
    using S4.Report.ReportModel;
    using System.Collections.Generic;
    using S4.Report;

    internal class GlobalFilterReport : ReportContentBase
    {
        private readonly IReadyState readyState;
        private readonly ChannelSettingsReport channelSettingsReport;

        private readonly BitmapRenderer bitmapRenderer;
        private readonly FilterSummaryBuilder filterSummaryBuilder;

        public GlobalFilterReport(IDocumentState documentState, IReadyState state)
        {
            readyState = state;
            // All three helpers read the same network, taken from the document state when this
            // object is created.
            channelSettingsReport = new ChannelSettingsReport(documentState.soundGroupManager.Network);
            bitmapRenderer = new BitmapRenderer(documentState.soundGroupManager.Network);
            filterSummaryBuilder = new FilterSummaryBuilder(documentState.soundGroupManager.Network);
        }

        protected override ICollection<ReportItem> ReportContent()
        {
            var reportContent = new List<ReportItem>();

            if (readyState.IsExpertMode)
            {
                ReportHeading filterInfoSection = BuildFilterInfoSection();
                reportContent.Add(filterInfoSection);
            }

            return reportContent;
        }

        private ReportHeading BuildFilterInfoSection()
        {
            ReportImageBlock tableChartContainer = new ReportImageBlock(0.65);
            tableChartContainer.LeftColumn.Add(channelSettingsReport.BuildReport());
            tableChartContainer.RightColumn.Add(new ReportImage(bitmapRenderer.RenderBitmap(1000, 400), string.Empty));

            // The image block comes first and the summary items follow. All of them are nested
            // under the heading instead of being added to the top-level list.
            var children = new List<ReportItem> { tableChartContainer };
            children.AddRange(filterSummaryBuilder.Build());
            return new ReportHeading(BRASATRA.Focus.Strings.GlobalFilterLabel, children);
        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string> { "GlobalFilter" };
        }
    }
}
