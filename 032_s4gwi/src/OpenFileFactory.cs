/*
 * Exported through MEF, it returns a new Windows Forms open-file dialog adapter on each call.
 */
using System.ComponentModel.Composition;

using FileDialogs;

namespace s4gwi
{
    [Export]
    public class OpenFileFactory : OpenFileFactoryBase
    {
        public IOpenFileDialog CreateOpenFileDialog()
        {
            return new OpenFileDialogAdapter();
        }
    }
}
