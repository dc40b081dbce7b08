/*
 * Shows a Windows Forms open-file dialog configured from the base class settings. When the user
 * confirms, it stores every selected path in FileNames.
 */
using System.Windows.Forms;

using FileDialogs;

namespace s4gwi
{
    public class OpenFileDialogAdapter : FileDialogBase
    {
        public override bool Validate()
        {
            var dialog = new OpenFileDialog
                         {
                             Title = m_DialogTitle,
                             Multiselect = MultiSelect,
                             DefaultExt = DefaultExtension,
                             Filter = Filter,
                             FileName = FileName,
                             InitialDirectory = InitialDirectory
                         };

            // On cancel, FileNames is left untouched and false is returned.
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            FileNames = dialog.FileNames;
            return true;
        }
    }
}
