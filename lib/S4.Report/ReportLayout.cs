using System.Drawing;
using S4.Report.ReportModel;

namespace S4.Report
{
    /// <summary>
    /// Page margin (millimetres beyond the writer's minimum) and the style of a report.
    /// </summary>
    public class ReportLayout
    {
        public ReportLayout()
        {
            Style = new ReportStyle();
        }

        public ReportStyle Style { get; private set; }

        public double Margin { get; set; }

        public static ReportLayout CreateDefault()
        {
            var layout = new ReportLayout { Margin = 10 };
            var style = layout.Style;
            Color shade = Color.FromArgb(230, 230, 230);
            style.GetCellFormat(CellType.Header).BackColor = shade;
            style.GetCellFormat(CellType.Header).Style = CellStyle.Bold;
            style.GetCellFormat(CellType._Title).Style = CellStyle.Bold;
            style.GetCellFormat(CellType.BoldText).Style = CellStyle.Bold;
            style.GetCellFormat(CellType.Section).Style = CellStyle.Bold;
            style.GetCellFormat(CellType.HeaderColumnContainer).BackColor = shade;
            style.GetCellFormat(CellType.EvenColor).BackColor = shade;
            style.GetCellFormat(CellType.Link).TextColor = Color.Blue;
            style.GetCellFormat(CellType.Health).TextColor = Color.DarkGreen;
            style.GetCellFormat(CellType.TransparentText).TextColor = Color.Gray;
            style.GetCellFormat(CellType.YellowBackground).BackColor = Color.FromArgb(255, 255, 160);
            style.GetTextFormat(TextType.Heading).FontSize = 14;
            style.GetTextFormat(TextType.Heading).IsBold = true;
            style.GetTextFormat(TextType.Caption).FontSize = 8;
            style.GetTextFormat(TextType.TransparentText).Color = Color.Gray;
            style.GetTextFormat(TextType.Warning).Color = Color.DarkRed;
            return layout;
        }
    }
}
