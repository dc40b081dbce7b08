using System;
using System.Collections.Generic;

namespace BRASATRA.Sync.UI.Interfaces
{
    /// <summary>
    /// The list of the items on the current page, with the page navigation below it.
    /// </summary>
    public interface IListView
    {
        /// <summary>
        /// The control that shows the list.
        /// </summary>
        object ViewHost { get; }

        /// <summary>
        /// Raised with the number of items that fit into the list.
        /// </summary>
        event Action<int> PageSizeChanged;

        /// <summary>
        /// Raised when the user asks for the next item (down arrow).
        /// </summary>
        event Action NextItemRequested;

        /// <summary>
        /// Raised when the user asks for the previous item (up arrow).
        /// </summary>
        event Action PreviousItemRequested;

        /// <summary>
        /// Places the page navigation (its view host).
        /// </summary>
        void SetPaginationView(object paginationView);

        /// <summary>
        /// Sets the height of one item's panel, from which the number of items that fit follows.
        /// </summary>
        void SetItemHeight(int itemHeight);

        /// <summary>
        /// Shows the items' panels.
        /// </summary>
        void ShowItems(IEnumerable<IListItemView> items);

        /// <summary>
        /// Shows that the server is not available, instead of the items.
        /// </summary>
        void ShowServerNotAvailable();
    }
}
