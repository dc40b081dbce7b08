using System.Collections.Generic;
using BRASATRA.Focus;
using S4.Report;

namespace Licensing
{
    /// <summary>
    /// First section of the project report: the project title as heading, a table of the company
    /// and the ear heights, the notes, then the top view picture.
    /// </summary>
    internal class ProjectOverviewReport : ReportContentBase
    {
        private readonly IDocumentState documentState;
        private readonly TopViewReport topViewReport;

        public ProjectOverviewReport(IDocumentState state, TopViewDock overviewView, CalculationContext context)
        {
            documentState = state;
            topViewReport = new TopViewReport(overviewView);
        }

        protected override ICollection<ReportItem> ReportContent()
        {
            var rows = new List<string[]>
            {
                new[] { Strings.ExportCompany + ":", documentState.Company ?? "" },
                new[] { Strings.ExportEarHeight + " (" + Strings.ExportStanding + "):", FormatLength(documentState.EarHeightStanding) },
                new[] { Strings.ExportEarHeight + " (" + Strings.ExportSitting + "):", FormatLength(documentState.EarHeightSitting) }
            };
            var table = new ReportTable(rows.Count, 2);
            for (int row = 0; row < rows.Count; row++)
            {
                table.SetFormat(row, 0, new ReportCell(S4.Report.ReportModel.CellType._Title));
                table.SetContent(row, 0, new ReportCellText(rows[row][0]));
                table.SetContent(row, 1, new ReportCellText(rows[row][1]));
            }

            var heading = new ReportHeading { Title = documentState.Title };
            heading.Add(table);
            if (!string.IsNullOrEmpty(documentState.Notes))
            {
                heading.Add(new ReportParagraph(new List<ReportCellText> { new ReportCellText(documentState.Notes) }));
            }

            heading.Add(new ReportContentItem(topViewReport));
            return new List<ReportItem> { heading };
        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string> { "overview" };
        }

        private static string FormatLength(double meters)
        {
            return Persistence2.Units.ToImperialLength(meters).ToString("0.00") + " " + Persistence2.Units.LengthSuffix;
        }
    }
}
