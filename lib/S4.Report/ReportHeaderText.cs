using System.Globalization;

namespace S4.Report
{
    /// <summary>
    /// The text of one place of a page header or footer: fixed text or a page field.
    /// </summary>
    public class ReportHeaderText
    {
        private readonly string text;
        private readonly HeaderField? pageField;

        public ReportHeaderText(string text)
        {
            this.text = text ?? "";
        }

        public ReportHeaderText(HeaderField field)
        {
            pageField = field;
        }

        public HeaderField? Field
        {
            get { return pageField; }
        }

        public string GetText(int page, int pageCount)
        {
            if (!pageField.HasValue)
            {
                return text;
            }

            return (pageField.Value == HeaderField.PageNumber ? page : pageCount).ToString(CultureInfo.InvariantCulture);
        }
    }
}
