/*
 * Exported through MEF, it returns a new Windows Forms message box on every call.
 */
using System.ComponentModel.Composition;

using FileDialogs;

namespace s4gwi
{
    [Export]
    public class MessageBoxFactory : MessageBoxFactoryBase
    {
        public MessageBoxDialogBase CreateMessageBox()
        {
            return new MessageBoxDialog();
        }
    }
}
