namespace S4.Report
{
    /// <summary>
    /// The three places of a page header or footer; an unset place stays empty.
    /// </summary>
    public class ReportHeaderFooter
    {
        public ReportHeaderText Left { get; set; }

        public ReportHeaderText Center { get; set; }

        public ReportHeaderText Right { get; set; }

        internal bool IsEmpty
        {
            get { return Left == null && Center == null && Right == null; }
        }
    }
}
