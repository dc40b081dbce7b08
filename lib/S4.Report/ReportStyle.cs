using System.Collections.Generic;
using System.Drawing;
using S4.Report.ReportModel;

namespace S4.Report
{
    /// <summary>
    /// The formats a report is written with: per cell kind and text kind, table grid and spacing,
    /// page header and footer.
    /// </summary>
    public class ReportStyle
    {
        private readonly Dictionary<CellType, ReportCellFormat> cellFormats = new Dictionary<CellType, ReportCellFormat>();
        private readonly Dictionary<TextType, ReportTextFormat> textFormats = new Dictionary<TextType, ReportTextFormat>();

        public ReportStyle()
        {
            Header = new ReportHeaderFooter();
            Footer = new ReportHeaderFooter();
            ShowGrid = true;
            CellSpacing = 2;
        }

        public bool ShowGrid { get; set; }

        /// <summary>
        /// Padding inside a table cell in points.
        /// </summary>
        public double CellSpacing { get; set; }

        public ReportHeaderFooter Header { get; private set; }

        public ReportHeaderFooter Footer { get; private set; }

        public ReportCellFormat GetCellFormat(CellType type)
        {
            ReportCellFormat format;
            if (!cellFormats.TryGetValue(type, out format))
            {
                format = new ReportCellFormat(Color.White, Color.Black, CellStyle.Neutral);
                cellFormats[type] = format;
            }

            return format;
        }

        public ReportTextFormat GetTextFormat(TextType type)
        {
            ReportTextFormat format;
            if (!textFormats.TryGetValue(type, out format))
            {
                format = new ReportTextFormat(10, false, Color.Black);
                textFormats[type] = format;
            }

            return format;
        }
    }
}
