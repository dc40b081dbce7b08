/*
 * Returns a new ItemCount, starting at zero, on every call.
 */
namespace App.Ui
{
  public class ItemCountFactory : IFilteredCountFactory
  {
    public IFilteredCount CreateFilteredCount()
    {
      return new ItemCount();
    }
  }
}
