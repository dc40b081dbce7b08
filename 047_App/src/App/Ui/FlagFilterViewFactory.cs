using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Sync.UI.Interfaces;

namespace App.Ui
{
  public class FlagFilterViewFactory : IFlagFilterViewFactory
  {
    public IFlagSelectionState Create()
    {
      // Each call returns a new, unshared view.
      return new FlagFilterView();
    }
  }
}
