using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>The empty secondary-properties panel shown while the selection has no properties to edit.</summary>
    public class NullView : UserControl, s4fgi.INullView
    {
        public object GetControl()
        {
            return this;
        }
    }
}
