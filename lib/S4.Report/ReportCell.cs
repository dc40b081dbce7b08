using System.Drawing;
using S4.Report.ReportModel;

namespace S4.Report
{
    /// <summary>
    /// The format of a table cell: its kind, or colours and font style of its own, its alignment
    /// and how many cells to the right and below it spans.
    /// </summary>
    public class ReportCell
    {
        public ReportCell(CellType type)
        {
            Type = type;
        }

        public ReportCell(Color backColor, Color textColor, CellStyle style)
        {
            Type = CellType.Text;
            BackColor = backColor;
            TextColor = textColor;
            Style = style;
        }

        public CellType Type { get; private set; }

        public Color? BackColor { get; private set; }

        public Color? TextColor { get; private set; }

        public CellStyle? Style { get; private set; }

        public CellStyle? Alignment { get; set; }

        public int ColumnSpan { get; set; }

        public int RowSpan { get; set; }
    }
}
