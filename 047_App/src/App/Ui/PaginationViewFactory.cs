/*
 * Creates a PaginationView with TabStop off; setting CurrentPage turns it on.
 */
using BRASATRA.Sync.UI.Interfaces;

namespace App.Ui
{
  public class PaginationViewFactory : IPaginationViewFactory
  {
    public IPaginationView CreatePaginationView()
    {
      return new PaginationView { TabStop = false };
    }
  }
}
