using System.Collections.Generic;

namespace S4.Report
{
    /// <summary>
    /// One side of a two-column block.
    /// </summary>
    public class ReportColumn
    {
        private readonly List<ReportItem> items = new List<ReportItem>();

        public IList<ReportItem> Items
        {
            get { return items; }
        }

        public void Add(ReportItem item)
        {
            items.Add(item);
        }
    }
}
