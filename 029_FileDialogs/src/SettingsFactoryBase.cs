/*
 * Declares a factory whose CreateSettings method returns a folder dialog.
 */
namespace FileDialogs
{
    public interface SettingsFactoryBase
    {
        FolderDialogBase CreateSettings();
    }
}
