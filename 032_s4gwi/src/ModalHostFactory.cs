/*
 * Exported through MEF, it creates one of three Windows Forms modal hosts: fixed-size,
 * height-resizable or freely resizable. Each call returns a new form.
 */
using System.ComponentModel.Composition;

using FileDialogs;

namespace s4gwi
{
    [Export]
    public class ModalHostFactory : ModalHostFactoryBase
    {
        public IModalHostView CreateModalHost()
        {
            return new ModalHostForm();
        }

        public IModalHostView CreateVerticallyResizableHost()
        {
            return new VerticallyResizableModalForm();
        }

        public IModalHostView CreateResizableHost()
        {
            return new ResizableModalHostForm();
        }
    }
}
