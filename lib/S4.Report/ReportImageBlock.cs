namespace S4.Report
{
    /// <summary>
    /// Two columns side by side; the ratio is the left column's share of the width.
    /// </summary>
    public class ReportImageBlock : ReportItem
    {
        public ReportImageBlock(double ratio)
        {
            Ratio = ratio;
            LeftColumn = new ReportColumn();
            RightColumn = new ReportColumn();
        }

        public double Ratio { get; private set; }

        public ReportColumn LeftColumn { get; private set; }

        public ReportColumn RightColumn { get; private set; }
    }
}
