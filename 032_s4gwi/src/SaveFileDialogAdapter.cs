using System.Windows.Forms;

using FileDialogs;

namespace s4gwi
{
    /// <summary>
    /// Maps the save dialog settings onto the platform dialog. False means the user did not
    /// confirm, and the previous results are then left unchanged.
    /// </summary>
    public class SaveFileDialogAdapter : FileTypeSelector
    {
        public override bool Validate()
        {
            var dialog = new SaveFileDialog
                         {
                             AddExtension = AddExtension,
                             DefaultExt = DefaultExtension,
                             Filter = Filter,
                             FilterIndex = FilterIndex,
                             Title = Title,
                             FileName = FileName,
                             InitialDirectory = InitialDirectory
                         };

            if (dialog.ShowDialog() != DialogResult.OK) { return false; }

            // Results are written only after OK. The chosen filter index is turned into its file
            // type before it is stored.
            SelectedFileName = dialog.FileName;
            SelectedFileType = GetFileType(dialog.FilterIndex);
            return true;
        }
    }
}
