/*
 * Shows a critical message box saying the database service is not working. The caption and the
 * text come from the Strings resources, and the text adds a generic suggestion formatted with the
 * active renderer's product name.
 */
namespace Licensing
{
    using FileDialogs;
    using BRASATRA.Focus;
    using global::Geometry;

    [System.ComponentModel.Composition.Export]
    internal class VersionInfoDialogPresenter : IResettable
    {
        private readonly DialogService dialogService;

        public VersionInfoDialogPresenter(DialogService dialogService){
            this.dialogService=dialogService;
        }

        public void Show(){
            MessageDialog dialog=this.dialogService.CreateMessageBox();
            dialog.Caption=Strings.CaptionBelrerexDatabaseService;
            dialog.Text=BuildMessage();
            dialog.Icon=MessageIcon.Critical;
            dialog.Show();
        }

        private static string BuildMessage(){
            // The error text and the suggestion are separated by a blank line.
            return string.Format("{0}\r\n\r\n{1}", Strings.ErrorBelrerexDatabaseServiceNotWorkingPropertly, string.Format(Strings.ErrorBelrerexDatabaseServiceGenericSolution, ActiveRendererProvider.GetRenderer().ProductName));
        }
    }
}
