namespace S4.Report
{
    /// <summary>
    /// Places a whole section among the items of another.
    /// </summary>
    public class ReportContentItem : ReportItem
    {
        public ReportContentItem(ReportContentBase content)
        {
            Content = content;
        }

        public ReportContentBase Content { get; private set; }
    }
}
