using System;

namespace BRASATRA.Sync.UI.Interfaces
{
    /// <summary>
    /// The box the search text is typed into.
    /// </summary>
    public interface ISearchTermBoxView
    {
        object ViewHost { get; }

        string SearchTerm { get; set; }

        event Action SearchTextChanged;
    }
}
