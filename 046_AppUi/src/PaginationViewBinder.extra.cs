/*
 * Keeps a pagination view in step with the pagination model. The view starts from the model's page
 * count and current page, and model events keep it updated. Page requests from the view are
 * written back to the model.
 */
using BRASATRA.Sync.UI.Interfaces;
using ArgumentGuard = Geometry.ArgumentGuard;
namespace App.Ui
{
    internal class PaginationViewBinder : IPaginationViewBinder
    {
        private readonly IPagination model;
        private readonly IPaginationView paginateView;

        public PaginationViewBinder(IPagination model, IPaginationViewFactory viewFactory)
        {
            ArgumentGuard.ThrowIfNullNamed(model, nameof(model));
            ArgumentGuard.ThrowIfNullNamed(viewFactory, nameof(viewFactory));

            this.model = model;
            paginateView = viewFactory.CreatePaginationView();
            paginateView.SetPageCount(this.model.PageCount);
            paginateView.CurrentPage = this.model.CurrentPage;

            this.model.PageChanged += set_current_page;
            this.model.PageCountChanged += update_values;
            // A request sets CurrentPage on the model; if that raises PageChanged,
            // set_current_page writes the value back to the view.
            paginateView.PageRequested += update_current_page;
        }

        public object CurrentView => paginateView.ViewHost;

        private void update_current_page(int value) => model.CurrentPage = value;
        private void set_current_page() => paginateView.CurrentPage = model.CurrentPage;
        private void update_values() => paginateView.SetPageCount(model.PageCount);
    }
}
