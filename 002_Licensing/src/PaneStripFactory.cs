/*
 * Docking-panel factory that gives every pane a CustomDockPaneStrip built for that pane.
 */
using WeifenLuo.WinFormsUI.Docking;

namespace Licensing
{
  internal class PaneStripFactory : WeifenLuo.WinFormsUI.Docking.DockPanelExtender.IDockPaneStripFactory
  {
    public DockPaneStripBase CreateDockPaneStrip(DockPane pane)
    {
      return new CustomDockPaneStrip(pane);
    }
  }
}
