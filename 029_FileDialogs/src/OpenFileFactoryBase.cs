namespace FileDialogs
{
    public interface OpenFileFactoryBase
    {
        /// <summary>
        /// Returns a new open-file dialog.
        /// </summary>
        IOpenFileDialog CreateOpenFileDialog();
    }
}
