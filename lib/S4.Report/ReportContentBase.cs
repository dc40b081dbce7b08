using System.Collections.Generic;
using System.Linq;

namespace S4.Report
{
    /// <summary>
    /// A section of a report that builds its items when the report is written. Its tags name it
    /// for the sections a user leaves out.
    /// </summary>
    public abstract class ReportContentBase
    {
        protected abstract ICollection<ReportItem> ReportContent();

        protected abstract IEnumerable<string> Tags();

        internal ICollection<ReportItem> GetItems()
        {
            return ReportContent();
        }

        internal bool IsExcluded(ICollection<string> excludedSections)
        {
            return excludedSections != null && Tags().Any(excludedSections.Contains);
        }
    }
}
