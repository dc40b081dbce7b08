namespace FileDialogs
{
    public interface MessageBoxFactoryBase
    {
        /// <summary>
        /// Returns a new message box.
        /// </summary>
        MessageBoxDialogBase CreateMessageBox();
    }
}
