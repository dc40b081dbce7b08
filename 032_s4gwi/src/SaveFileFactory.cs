/*
 * Exported through MEF, it returns a new Windows Forms save-file dialog adapter on each call.
 */
using System.ComponentModel.Composition;

using FileDialogs;

namespace s4gwi
{
    [Export]
    public class SaveFileFactory : SaveFileFactoryBase
    {
        public ISaveFileDialog CreateSaveFileDialog()
        {
            return new SaveFileDialogAdapter();
        }
    }
}
