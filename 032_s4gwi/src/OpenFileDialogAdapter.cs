using System.Windows.Forms;

using s4gi;

namespace s4gwi
{
    public class OpenFileDialogAdapter : OpenFileDialogBase
    {
        public override bool ShowOpenDialog()
        {
            var dialog = new OpenFileDialog
                         {
                             Title = gluf,
                             Multiselect = gluf,
                             DefaultExt = gluj,
                             Filter = glui,
                             FileName = gluh,
                             InitialDirectory = glug
                         };

            // Any result other than OK, such as Cancel or closing the window, returns false and
            // leaves the earlier file names unchanged.
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            // FileNames is used even for a single pick, so callers always get an array.
            nfuj = dialog.FileNames;
            return true;
        }
    }
}
