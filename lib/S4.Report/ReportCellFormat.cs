using System.Drawing;

namespace S4.Report
{
    /// <summary>
    /// Colours and font style of one kind of table cell.
    /// </summary>
    public class ReportCellFormat
    {
        public ReportCellFormat(Color backColor, Color textColor, CellStyle style)
        {
            BackColor = backColor;
            TextColor = textColor;
            Style = style;
        }

        public Color BackColor { get; set; }

        public Color TextColor { get; set; }

        public CellStyle Style { get; set; }
    }
}
