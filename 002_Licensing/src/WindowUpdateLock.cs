using System.ComponentModel.Composition;
using System.Windows.Forms;

namespace Licensing
{
    /// <summary>
    /// Holds the layout of the owned window while the project under it is replaced, and lays it
    /// out and repaints it once when released.
    /// </summary>
    [Export]
    internal class WindowUpdateLock : IWindowOwner
    {
        private Control owner;

        public void SetOwner(IWin32Window owner)
        {
            this.owner = owner as Control;
            this.owner?.SuspendLayout();
        }

        public void ReleaseOwner()
        {
            if (owner == null)
            {
                return;
            }

            owner.ResumeLayout(true);
            owner.Refresh();
            owner = null;
        }
    }
}
