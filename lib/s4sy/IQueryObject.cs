using System.Collections.Generic;

namespace s4sy
{
    /// <summary>
    /// The criteria of a query: items match when they hold, for every property named in
    /// Conditions, one of the values given for it, and when the search text occurs in one of the
    /// search properties. PageSize and Page (1-based) pick one page of the matches.
    /// </summary>
    public interface IQueryObject
    {
        IEnumerable<KeyValuePair<string, string>> Conditions { get; }

        string SearchText { get; }

        IEnumerable<string> SearchProperties { get; }

        int PageSize { get; set; }

        int Page { get; set; }
    }
}
