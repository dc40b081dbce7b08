/*
 * Lets a hosted child receive key-down and mouse-wheel events forwarded by its host form.
 */
using System.Windows.Forms;

namespace s4gwi
{
    public interface IInputListener
    {
        void HandleKeyDown(KeyEventArgs e);

        void HandleMouseWheel(MouseEventArgs e);
    }
}
