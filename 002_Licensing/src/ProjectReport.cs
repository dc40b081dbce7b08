/*
 * Assembles the full project report as an ordered list of sections. The order is: overview, a page
 * break, sound source overview, distribution, global filter, one section per sound source,
 * audience zones and finally receivers. Most collaborators come from the calculation context given
 * to the constructor. The section type for each source is chosen by that source's runtime type.
 * The overview, distribution and receiver reports are made once in the constructor, while the
 * other sections are created anew on each call.
 */
namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using Equalizer.Model;
    using S4.Report;
    using System.Collections;

    internal class ProjectReport : ReportContentBase
    {
        private readonly DistributionReport distributionReport;
        private readonly ProjectOverviewReport projectOverviewReport;
        private readonly IDocumentState documentState;
        private readonly ReceiverReport receiverReport;
        private readonly IReadyState readyState;
        private readonly IBuilderF builderF;
        private readonly IBuilderB builderB;
        private readonly IObservableSeries<IPanelModel> pageSources;
        private readonly IHandleFactoryF themeColors;
        private readonly IPluginRegistry pluginRegistry;
        private readonly CalculationContext calculationContext;
        public ProjectReport(IDocumentState state, DistributionView distributionView, TopViewDock overviewView, FrequencyResponseView frequencyResponseView, CalculationContext context)
        {
            calculationContext = context;
            documentState = state;
            distributionReport = new DistributionReport(distributionView, distributionView.GetDistribution());
            projectOverviewReport = new ProjectOverviewReport(documentState, overviewView, context);
            receiverReport = new ReceiverReport(documentState, frequencyResponseView);
            // The context's image store is used as the expert-mode state. It is handed to the
            // global filter report and to the per-source sections.
            readyState = context.ImageStore;
            builderF = context.WorkbookWriter;
            builderB = context.CalcChainPart;
            themeColors = context.ThemeColors;
            pageSources = context.PageSources;
            pluginRegistry = context.WorkbookReader;
        }

        protected override ICollection<ReportItem> ReportContent()
        {
            List<ReportItem> reportContent = new List<ReportItem>() { new ReportContentItem(projectOverviewReport), new ReportPageBreak(), new ReportContentItem(new AudioCoverage.SoundSourceOverviewReportContent(documentState.SoundSourceItems)), new ReportContentItem(distributionReport), new ReportContentItem(new GlobalFilterReport(documentState, readyState))};

            // Source sections follow the document's source order and sit between the global filter
            // and the audience zone sections.
            foreach (ISoundSourceItem ssource in documentState.SoundSourceItems)
            {
                reportContent.AddRange(BuildSourceElements(ssource));
            }

            reportContent.Add(new ReportContentItem(new AudienceZoneReport(documentState)));
            reportContent.Add(new ReportContentItem(receiverReport));

            return reportContent;
        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string> { "project" };
        }

        IEnumerable<ReportItem> BuildSourceElements(ISoundSourceItem ssource)
        {
            List<ReportItem> ssourceEles = new List<ReportItem>();

            // A fresh pair of section factories is made for each source. The ruler supplier wraps
            // the same parameters object that is also passed alongside it to the section content.
            DefaultReportSectionFactory jobParameters = new DefaultReportSectionFactory();
            ReportSectionFactory distanceRulerSupplier = new ReportSectionFactory(jobParameters);

            // The type checks run in this order, so a source that matches more than one type gets
            // the first matching section.
            if (ssource is IEditableSoundSource)
            {
                AudioCoverage.LineArrayReportContent soundSpotReportElement = new AudioCoverage.LineArrayReportContent((IEditableSoundSource)ssource, readyState, new SectionProvider(), builderF, distanceRulerSupplier, jobParameters, pluginRegistry, calculationContext.SettingsStore);
                ssourceEles.Add(new ReportContentItem(soundSpotReportElement));
            }
            else if (ssource is ExternalSourceAdapter)
            {
                ExternalSourceReportContent glllineReportElement = new ExternalSourceReportContent((ExternalSourceAdapter)ssource, readyState, builderB, distanceRulerSupplier, jobParameters);
                ssourceEles.Add(new ReportContentItem(glllineReportElement));
            }
            else if (ssource is LoudspeakerSource)
            {
                // Single requires exactly one page source with this source's tag; none or several
                // throw InvalidOperationException. If the match is not an IProvider, the as cast
                // passes null instead.
                AudioCoverage.LoudspeakerReportContent realtimeSoundSourceReportElement = new AudioCoverage.LoudspeakerReportContent((LoudspeakerSource)ssource, this.pageSources.Items.Single(rta => rta.Tag == ssource.Tag) as IProvider, new ItemViewFactory(), new ElementGroupValidator(), readyState, themeColors, distanceRulerSupplier, jobParameters);
                ssourceEles.Add(new ReportContentItem(realtimeSoundSourceReportElement));
            }
            else if (ssource is BoxArrayModel)
            {
                // The sub-array model is looked up in the sound sources manager by the source's
                // store. It is used for both the view and the report.
                IDocumentModel ssProject = documentState.SoundSourcesManager.GetState(((BoxArrayModel)ssource).Store).SubArray;
                SubArrayReport sagoniReportElement = new SubArrayReport(new SubArrayView(ssProject, new SoundSourceViewFactory()), ssProject, new ElementGroupValidator());
                ssourceEles.Add(new ReportContentItem(sagoniReportElement));
            }
            else
            {
                // Any other source type aborts the whole report build, because nothing here
                // catches this exception on its way out of ReportContent.
                throw new ArgumentException("Not supported type of SoundSource.");
            }

            return ssourceEles;
        }
    }
}
