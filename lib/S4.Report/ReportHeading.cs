using System.Collections.Generic;

namespace S4.Report
{
    /// <summary>
    /// A titled section; its children are written below the title, one level deeper.
    /// </summary>
    public class ReportHeading : ReportItem
    {
        private readonly List<ReportItem> children = new List<ReportItem>();

        public ReportHeading()
        {
            Title = "";
        }

        public ReportHeading(string title, IEnumerable<ReportItem> children)
        {
            Title = title;
            this.children.AddRange(children);
        }

        public string Title { get; set; }

        public IList<ReportItem> Children
        {
            get { return children; }
        }

        public void Add(ReportItem item)
        {
            children.Add(item);
        }
    }
}
