using ArgumentGuard = Geometry.ArgumentGuard;
namespace App.Ui
{
    /// <summary>
    /// Keeps the pagination view's page count and current page in step with the model, both ways.
    /// </summary>
    internal class PaginationViewBinder : IPaginationViewBinder
    {
        private readonly IPagination model;
        private readonly IPaginationView paginateView;

        public PaginationViewBinder(IPagination model, IPaginationViewFactory viewFactory)
        {
            ArgumentGuard.ThrowIfNullNamed(model, nameof(model));
            ArgumentGuard.ThrowIfNullNamed(viewFactory, nameof(viewFactory));

            this.model = model;
            paginateView = viewFactory.pjnr();
            // Page count goes before the current page so the view can accept the current page
            // number.
            paginateView.lglx(this.model.PageCount);
            paginateView.ebep = this.model.CurrentPage;

            this.model.PageChanged += set_current_page;
            this.model.PageCountChanged += update_values;
            paginateView.qqbk += update_current_page;
        }

        public object CurrentView => paginateView.ebeq;

        private void update_current_page(int value) => model.CurrentPage = value;
        private void set_current_page() => paginateView.ebep = model.CurrentPage;
        private void update_values() => paginateView.lglx(model.PageCount);
    }
}
