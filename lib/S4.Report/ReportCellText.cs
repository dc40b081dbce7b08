using S4.Report.ReportModel;

namespace S4.Report
{
    /// <summary>
    /// A run of text in a paragraph or a table cell.
    /// </summary>
    public class ReportCellText
    {
        public ReportCellText(string text)
        {
            Text = text ?? "";
            TextType = TextType.Normal;
        }

        public string Text { get; private set; }

        public bool IsBold { get; set; }

        public bool IsItalic { get; set; }

        public TextType TextType { get; set; }
    }
}
