namespace FileDialogs
{
    public interface IOptionsProvider
    {
        /// <summary>
        /// Returns the common file dialog settings.
        /// </summary>
        IFileDialogOptions GetOptions();
    }
}
