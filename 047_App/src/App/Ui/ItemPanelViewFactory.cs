using BRASATRA.Sync.UI.Interfaces;

namespace App.Ui
{
  /// <summary>
  /// Creates the library items' panels and tells the list how high one is.
  /// </summary>
  public class ItemPanelViewFactory : IItemPanelViewFactory, IItemPanelPropertyProvider
  {
    public int ItemHeight
    {
      get { return ItemPanelView.PanelHeight; }
    }

    public IItemPanelView CreateView()
    {
      // Each call returns a new, unshared view.
      return new ItemPanelView();
    }
  }
}
