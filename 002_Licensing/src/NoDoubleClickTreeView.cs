/*
 * TreeView that swallows window message 515 with a zero result and hands all other messages to the
 * base.
 */
using System.Windows.Forms;

namespace Licensing
{
    internal class NoDoubleClickTreeView : TreeView
  {
    protected override void WndProc(ref Message m)
    {
      if (m.Msg == 515)
      {
        m.Result = System.IntPtr.Zero;
      }
      else
      {
        base.WndProc(ref m);
      }
    }
  }
}
