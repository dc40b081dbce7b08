/*
 * Page state plus the page size, with events for page, filter and page-count changes.
 */
using System;

namespace App.Ui
{
    public interface IPagination : IPageState
    {
        event Action PageChanged;

        event Action FilterChanged;

        event Action PageCountChanged;

        int PageSize { get; set; }
    }
}
