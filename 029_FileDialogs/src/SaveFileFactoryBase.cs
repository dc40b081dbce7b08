namespace FileDialogs
{
    /// <summary>
    /// Provides the save-file dialog.
    /// </summary>
    public interface SaveFileFactoryBase
    {
        /// <summary>
        /// Returns a new save-file dialog.
        /// </summary>
        ISaveFileDialog CreateSaveFileDialog();
    }
}
