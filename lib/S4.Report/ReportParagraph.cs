using System.Collections.Generic;

namespace S4.Report
{
    /// <summary>
    /// A paragraph of text runs.
    /// </summary>
    public class ReportParagraph : ReportItem
    {
        public ReportParagraph(List<ReportCellText> texts)
        {
            Texts = texts;
            Alignment = CellStyle.Left;
        }

        public List<ReportCellText> Texts { get; private set; }

        public CellStyle Alignment { get; set; }
    }
}
