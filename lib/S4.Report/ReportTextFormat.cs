using System.Drawing;

namespace S4.Report
{
    /// <summary>
    /// Font size (points), weight and colour of one kind of text.
    /// </summary>
    public class ReportTextFormat
    {
        public ReportTextFormat(double fontSize, bool isBold, Color color)
        {
            FontSize = fontSize;
            IsBold = isBold;
            Color = color;
        }

        public double FontSize { get; set; }

        public bool IsBold { get; set; }

        public Color Color { get; set; }
    }
}
