/*
 * Creates a PaginationViewBinder for a given pagination, reusing the one view factory supplied at
 * construction for every binder it makes.
 */
using BRASATRA.Sync.UI.Interfaces;
namespace App.Ui
{
  public class PagerFactory : IPaginationViewBinderFactory
  {
    private readonly IPaginationViewFactory paginationViewFactory;

    public PagerFactory(IPaginationViewFactory paginationViewFactory)
    {
      this.paginationViewFactory = paginationViewFactory;
    }

    public IPaginationViewBinder CreatePaginationViewBinder(IPagination pagination)
    {
      return new PaginationViewBinder(pagination, paginationViewFactory);
    }
  }
}
