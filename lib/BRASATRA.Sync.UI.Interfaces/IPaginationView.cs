using System;

namespace BRASATRA.Sync.UI.Interfaces
{
    /// <summary>
    /// Page navigation: shows the current page of PageCount and asks for another one.
    /// </summary>
    public interface IPaginationView
    {
        int CurrentPage { get; set; }

        object ViewHost { get; }

        event Action<int> PageRequested;

        void SetPageCount(int pageCount);
    }
}
