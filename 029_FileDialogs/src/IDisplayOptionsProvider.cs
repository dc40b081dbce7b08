namespace FileDialogs
{
    public interface IDisplayOptionsProvider
    {
        /// <summary>
        /// Returns the layout and display settings of a dialog.
        /// </summary>
        IDialogLayout GetDisplayOptions();
    }
}
