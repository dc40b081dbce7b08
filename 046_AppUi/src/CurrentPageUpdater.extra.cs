/*
 * Reloads the current page's items whenever the pagination's page or filter changes. It asks the
 * filtered-items query for the items and writes the result into the page items holder. The
 * constructor makes the subscriptions, and Dispose must be called to release them.
 */
using ArgumentGuard = Geometry.ArgumentGuard;
namespace App.Ui
{
    public class CurrentPageUpdater : System.IDisposable
    {
        private readonly IPagination pagination;
        private readonly IPageItems itemsOnCurrentPage;
        private readonly IQueryForFilteredItems queryForFilteredItems;

        public CurrentPageUpdater(IPagination pagination, IPageItems itemsOnCurrentPage, IQueryForFilteredItems queryForFilteredItems)
        {
            ArgumentGuard.ThrowIfNullNamed(pagination, nameof(pagination));
            ArgumentGuard.ThrowIfNullNamed(itemsOnCurrentPage, nameof(itemsOnCurrentPage));
            ArgumentGuard.ThrowIfNullNamed(queryForFilteredItems, nameof(queryForFilteredItems));

            this.pagination = pagination;
            this.itemsOnCurrentPage = itemsOnCurrentPage;
            this.queryForFilteredItems = queryForFilteredItems;

            // Both events share one handler, so a page move and a filter change trigger the same
            // full reload.
            this.pagination.FilterChanged += assign_to_attribute;
            this.pagination.PageChanged += assign_to_attribute;
        }

        public void Dispose()
        {
            // Removes the handler added in the constructor; until this runs, the pagination's
            // events keep this object alive and reloading.
            pagination.FilterChanged -= assign_to_attribute;
            pagination.PageChanged -= assign_to_attribute;
        }

        private void assign_to_attribute()
        {
            var items = queryForFilteredItems.GetFilteredItems();
            this.itemsOnCurrentPage.Items = items;
        }
    }
}
