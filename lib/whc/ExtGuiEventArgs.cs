using System;
using System.Windows.Forms;

namespace whc
{
    /// <summary>
    /// A key pressed while an external source's window is hosted, to be handed on to that window.
    /// </summary>
    public class ExtGuiEventArgs : EventArgs
    {
        public ExtGuiEventArgs(Keys key)
        {
            Key = key;
        }

        public Keys Key { get; }
    }
}
