namespace S4.Report
{
    /// <summary>
    /// Plain tables and groups with the layout's default formats.
    /// </summary>
    public class DefaultReportSectionFactory : ReportSectionFactory
    {
        public ReportTable CreateTable(int rows, int columns)
        {
            return new ReportTable(rows, columns);
        }

        public ReportHeading CreateGroup()
        {
            return new ReportHeading();
        }
    }
}
