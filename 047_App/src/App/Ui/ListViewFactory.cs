/*
 * Implements the list view factory by returning a new ItemListView on each call.
 */
using BRASATRA.Sync.UI.Interfaces;

namespace App.Ui
{
  public class ListViewFactory : IListViewFactory
  {
    public IListView CreateListView()
    {
      return new ItemListView();
    }
  }
}
