using System;

namespace Licensing
{
    internal interface IMultiSession : IDisposable
    {
        /// <summary>
        /// Disposable session bundling the server and its UI models.
        /// </summary>
        s4sy.ILocalServer LocalServer { get; }
        s4synui.SelectionModel Selection { get; }
        s4synui.FlagFilterModel FlagFilter { get; }
        s4synui.ManufacturerFilterModel ManufacturerFilter { get; }
        s4synui.SearchTermFilterModel SearchTermBoxFilter { get; }
        s4synui.PaginationModel Pagination { get; }
        s4synui.LocalServerStateModel LocalServerState { get; }
        s4synui.PageItemsModel ItemsOnCurrentPage { get; }
    }
}
