namespace S4.Report
{
    /// <summary>
    /// Creates the tables and titled groups of report sections.
    /// </summary>
    public interface ReportSectionFactory
    {
        ReportTable CreateTable(int rows, int columns);

        ReportHeading CreateGroup();
    }
}
