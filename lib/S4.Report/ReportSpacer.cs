namespace S4.Report
{
    /// <summary>
    /// Vertical space of the given height in points.
    /// </summary>
    public class ReportSpacer : ReportItem
    {
        public ReportSpacer(int height)
        {
            Height = height;
        }

        public int Height { get; private set; }
    }
}
