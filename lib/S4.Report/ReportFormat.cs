namespace S4.Report
{
    public enum ReportFormat
    {
        Pdf,
        Rtf,
        Html,
        Docx
    }
}
