namespace FileDialogs
{
    /// <summary>
    /// Provides the file type selector.
    /// </summary>
    public interface ISelectorProvider
    {
        /// <summary>
        /// Returns the selector state used for choosing a file type.
        /// </summary>
        ISelectorState GetSelector();
    }
}
