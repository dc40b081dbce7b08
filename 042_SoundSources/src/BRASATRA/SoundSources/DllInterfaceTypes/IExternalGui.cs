namespace BRASATRA.SoundSources.DllInterfaceTypes
{
    /// <summary>
    /// Interface of the external GUI class.
    /// </summary>
    public interface IExternalGui
    {
        /// <summary>
        /// Shows the external dialog.
        /// </summary>
        /// <returns>True if the dialog was accepted with OK.</returns>
        bool ShowDialog();
    }
}
