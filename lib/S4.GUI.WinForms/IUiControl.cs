using System.Windows.Forms;

namespace S4.GUI.WinForms
{
    /// <summary>
    /// A control that also acts on keys and wheel turns that its owner passes on.
    /// </summary>
    public interface IUiControl
    {
        void HandleKeyDown(KeyEventArgs e);

        void HandleMouseWheel(MouseEventArgs e);
    }
}
