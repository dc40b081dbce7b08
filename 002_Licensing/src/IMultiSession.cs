/*
 * Disposable bundle of a local server and the browsing state over it: selection, a flag filter, a
 * manufacturer filter, a search filter, pagination, server state and the items on the current
 * page. IMultiSessionFactory creates it.
 */
using System;

namespace Licensing
{
    internal interface IMultiSession : IDisposable
    {
        s4sy.ILocalServer LocalServer { get; }
        s4synui.ISelection Selection { get; }
        s4synui.IFlagFilter FlagFilter { get; }
        s4synui.IItemPropertySearch ManufacturerFilter { get; }
        s4synui.ISearchSettings SearchTermBoxFilter { get; }
        s4synui.IPagination Pagination { get; }
        s4synui.ILocalServerState LocalServerState { get; }
        s4synui.IPageItems ItemsOnCurrentPage { get; }
    }
}
