namespace S4.Report
{
    /// <summary>
    /// A document format with its file extension (with the dot) and its name for file dialogs.
    /// </summary>
    public class ReportFormatInfo
    {
        public ReportFormatInfo(ReportFormat format)
        {
            Format = format;
            switch (format)
            {
                case ReportFormat.Rtf:
                    Extension = ".rtf";
                    Description = "Rich Text Format";
                    break;
                case ReportFormat.Html:
                    Extension = ".html";
                    Description = "HTML";
                    break;
                case ReportFormat.Docx:
                    Extension = ".docx";
                    Description = "Word document";
                    break;
                default:
                    Extension = ".pdf";
                    Description = "PDF document";
                    break;
            }
        }

        public ReportFormat Format { get; private set; }

        public string Extension { get; private set; }

        public string Description { get; private set; }
    }
}
