namespace S4.Report
{
    /// <summary>
    /// One element of a report: heading, paragraph, table, image, block, spacer or page break.
    /// </summary>
    public abstract class ReportItem
    {
    }
}
