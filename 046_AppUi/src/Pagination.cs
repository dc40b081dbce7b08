/*
 * Tracks page size, current page and page count for a filtered list. The page count is recomputed
 * whenever the shared filtered count changes or the page size is set. It starts with a page size
 * of 4 on page 1, and raises PageChanged, PageCountChanged and FilterChanged to tell listeners
 * what moved.
 */
using S4.Core;
using System;

namespace App.Ui
{
  public class Pagination : IPagination, IPageState
  {
    private readonly IFilteredCount filteredCount;

    private int pageSize;

    private int currentPage;

    private int pageCount;

    public Pagination(IFilteredCount filteredCount)
    {
      this.filteredCount = filteredCount;
      this.filteredCount.CountChanged += UpdatePageCount;
      PageSize = 4;
      UpdatePageCount();
      CurrentPage = 1;
    }

    private void UpdatePageCount()
    {
      // For example, 9 items at size 4 give ceil(2.25) = 3 pages. 0 items give 0, which is lifted
      // to 1 so a page 1 always exists.
      var pages = Convert.ToInt32(Math.Ceiling(filteredCount.Count / (double)PageSize));
      pageCount = Math.Max(1, pages);
      // When the count shrinks, the current page is clamped to the last page and PageChanged is
      // raised directly, bypassing the setter's range checks.
      if (currentPage > PageCount)
      {
        currentPage = PageCount;
        EventRaiser.Raise(PageChanged);
      }

      EventRaiser.Raise(PageCountChanged);
    }

    public int PageSize
    {
      get => pageSize;
      set
      {
        // A size below 1 throws, which also keeps UpdatePageCount from dividing by zero.
        if (value < 1)
          throw new ArgumentException("A page has to contain at least one item.", "PageSize");
        pageSize = value;
        UpdatePageCount();
        // FilterChanged is raised on every set, even when the size is unchanged.
        EventRaiser.Raise(FilterChanged);
      }
    }

    public int PageCount => pageCount;

    public int CurrentPage
    {
      get => currentPage;
      set
      {
        if (value < 1)
          throw new ArgumentException(string.Format("Invalid page number ({0}).", value));
        if (value > PageCount)
          throw new ArgumentException(string.Format("Invalid page number ({0} of {1})", value, PageCount));
        if (currentPage == value)
          return;
        currentPage = value;
        EventRaiser.Raise(PageChanged);
      }
    }

    public event Action PageChanged;

    public event Action FilterChanged;

    public event Action PageCountChanged;
  }
}
