/*
 * Builds the filter section of a report from one filter bank: a channel settings table, plus a
 * rendered chart and filter summary items in expert mode. The three helpers all read the filter
 * bank passed to the constructor.
 */
namespace Licensing
{
    using System.Collections.Generic;
    using Equalizer.Model;
    using S4.Report;

    internal class FilterInfoReport : ReportContentBase
    {
        private readonly ChannelSettingsReport channelSettingsReport;
        private readonly BitmapRenderer bitmapRenderer;
        private readonly FilterSummaryBuilder filterSummaryBuilder;

        private readonly IReadyState readyState;

        public FilterInfoReport(s4gvm.FilterBank pathSource, IReadyState state)
        {
            readyState = state;
            channelSettingsReport = new ChannelSettingsReport(pathSource);
            bitmapRenderer = new BitmapRenderer(pathSource);
            filterSummaryBuilder = new FilterSummaryBuilder(pathSource);
        }

        protected override ICollection<ReportItem> ReportContent()
        {
            List<ReportItem> reportContent = new List<ReportItem>();

            ReportTable reportFilterTable = channelSettingsReport.BuildReport();
            // Only expert mode adds the chart and summaries. Otherwise the content is just the
            // table, and the renderer and summary builder are not called.
            if (readyState.IsExpertMode)
            {
                ReportImageBlock tableChartContainer = new ReportImageBlock(0.65);
                tableChartContainer.LeftColumn.Add(reportFilterTable);
                // The chart is rendered at 1000 by 400 and has an empty description.
                tableChartContainer.RightColumn.Add(new ReportImage(bitmapRenderer.RenderBitmap(1000, 400), string.Empty));
                reportContent.Add(tableChartContainer);
                reportContent.AddRange(filterSummaryBuilder.Build());
            }
            else
            {
                reportContent.Add(reportFilterTable);
            }

            return reportContent;
        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string> { "FilterInfo" };
        }
    }
}
