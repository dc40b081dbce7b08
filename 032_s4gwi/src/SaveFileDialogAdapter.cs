using System.Windows.Forms;

using s4gi;

namespace s4gwi
{
    /// <summary>
    /// Maps the save dialog settings onto the platform dialog. False means the user did not
    /// confirm, and the previous results are then left unchanged.
    /// </summary>
    public class SaveFileDialogAdapter : SaveFileDialogBase
    {
        public override bool ShowSaveDialog()
        {
            var dialog = new SaveFileDialog
                         {
                             AddExtension = cjqz,
                             DefaultExt = cjra,
                             Filter = cjqz,
                             FilterIndex = cjqz,
                             Title = cjrb,
                             FileName = cjrd,
                             InitialDirectory = cjrc
                         };

            if (dialog.ShowDialog() != DialogResult.OK) { return false; }

            // Results are written only after OK. The chosen filter index is passed through dwdl
            // before it is stored.
            shan = dialog.FileName;
            sham = dwdl(dialog.FilterIndex);
            return true;
        }
    }
}
