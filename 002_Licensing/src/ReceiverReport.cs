/*
 * Adds a receivers section to the report when the document has at least one receiver: a page
 * break, then a heading holding a coordinate table and a frequency response image. The table has
 * one row per receiver in the document's list, and each row's label cell is coloured for its
 * receiver.
 */
namespace Licensing
{
    using S4.Report.ReportModel;
    using System.Collections.Generic;
    using System.Drawing;
    using Equalizer.Model;
    using S4.Report;
    using BRASATRA.Focus;

    internal class ReceiverReport : ReportContentBase
    {
        private readonly FrequencyResponseView frequencyResponseView;
        private readonly IDocumentState documentState;

        public ReceiverReport(IDocumentState state, FrequencyResponseView responseView)
        {
            documentState = state;
            frequencyResponseView = responseView;
        }

        protected override ICollection<ReportItem> ReportContent()
        {
            List<ReportItem> reportContent = new List<ReportItem>();
            // With no receivers the report gets nothing, not even the page break.
            if (documentState.Receivers.Count > 0)
            {
                reportContent.Add(new ReportPageBreak());

                ReportHeading receiverInfoSectionReport = new ReportHeading();
                // The heading is added to the list before its title and children are set. It is
                // the same object, so those later changes still show.
                reportContent.Add(receiverInfoSectionReport);
                receiverInfoSectionReport.Title = Strings.ExportReceivers;

                receiverInfoSectionReport.Add(BuildReceiverTable());
                receiverInfoSectionReport.Add(BuildResponseImage());

            }
            return reportContent;
        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string> { "Receiver" };
        }

        private ReportImage BuildResponseImage()
        {
            // The response view is captured at 600 by 250 and shown without a description.
            return new ReportImage((Image)frequencyResponseView.CaptureImageSized(600, 250), string.Empty);
        }

        private ReportTable BuildReceiverTable()
        {
            var cellsContent = new List<List<string>>();
            // The empty first entry is the corner cell above the label column.
            var heading = new List<string> { string.Empty, "X", "Y", "Z" };
            cellsContent.Add(heading);
            foreach (NumberedPoint rec in documentState.Receivers)
            {
                // Values use two decimals and the display length unit, e.g. "1.50 m" if the unit
                // is metres. The Z column is the receiver's height.
                var row = new List<string>() { string.Format(Strings.ExportReceiverX, rec.Number), Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetX(rec.OriginX)).ToString("0.00") + " " + Persistence2.Units.LengthSuffix, Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetY(rec.OriginY)).ToString("0.00") + " " + Persistence2.Units.LengthSuffix,
                    Persistence2.Units.ToImperialLength(rec.Z).ToString("0.00") + " " + Persistence2.Units.LengthSuffix};
                cellsContent.Add(row);
            }

            // The size comes from the rows: with two receivers the table is 3 by 4. Row 0 always
            // exists, so cellsContent[0] is valid even with no receivers.
            ReportTable table = new ReportTable(cellsContent.Count, cellsContent[0].Count);
            for (int i = 0; i < cellsContent.Count; i++)
            {
                for (int j = 0; j < cellsContent[0].Count; j++)
                {
                    if (i == 0) //heading row
                    {
                        table.SetFormat(i, j, new ReportCell(S4.Report.ReportModel.CellType.Header));
                    }
                    else if (j == 0) //label column
                    {
                        // Row i belongs to Receivers[i - 1] because row 0 is the header, which
                        // requires the list's index order to match the foreach order above. The
                        // style combines a fixed light grey, the receiver's series colour and
                        // italic text.
                        ReportCell cellStyle = new ReportCell(Color.FromArgb(255,220,220,220), SeriesPenFactory.GetReceiverColor(documentState.Receivers[i - 1].Number, false, false, false), CellStyle.Italic);
                        table.SetFormat(i, j, cellStyle);
                    }

                    // Body cells outside the label column get no explicit format.
                    table.SetContent(i, j, new ReportCellText(cellsContent[i][j]));
                }
            }
            table.RelativeWidth = 1.0;
            table.Alignment = TableAlignment.Center;
            table.IsBordered = true;

            return table;
        }
    }
}
