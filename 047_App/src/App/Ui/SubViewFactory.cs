/*
 * Implements the sub-view factory by returning a new SubView on each call.
 */
using BRASATRA.Sync.UI.Interfaces;

namespace App.Ui
{
  public class SubViewFactory : ISubViewFactory
  {
    public ISubView CreateSubView()
    {
      return new SubView();
    }
  }
}
