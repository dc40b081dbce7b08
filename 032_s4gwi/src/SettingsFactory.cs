/*
 * Exported through MEF, it returns new folder browser settings backed by Windows Forms on each
 * call.
 */
using System.ComponentModel.Composition;

using FileDialogs;

namespace s4gwi
{
    [Export]
    public class SettingsFactory : SettingsFactoryBase
    {
        public FolderDialogBase CreateSettings()
        {
            return new FolderBrowserSettings();
        }
    }
}
