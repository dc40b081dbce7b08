/*
 * Creates a Pagination that follows the given filtered count.
 */
namespace App.Ui
{
  public class PaginationFactory : IPaginationFactory
  {
    public IPagination CreatePagination(IFilteredCount filteredCount)
    {
      return new Pagination(filteredCount);
    }
  }
}
