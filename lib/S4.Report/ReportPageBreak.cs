namespace S4.Report
{
    /// <summary>
    /// Starts a new page.
    /// </summary>
    public class ReportPageBreak : ReportItem
    {
    }
}
