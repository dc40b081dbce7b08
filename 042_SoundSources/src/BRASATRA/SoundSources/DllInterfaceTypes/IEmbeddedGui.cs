namespace BRASATRA.SoundSources.DllInterfaceTypes
{
    /// <summary>
    /// Interface of the embedded GUI class.
    /// </summary>
    public interface IEmbeddedGui
    {
        /// <summary>
        /// Gets the Windows handle to the GUI of this source.
        /// </summary>
        /// <returns>Handle of the GUI.</returns>
        global::System.IntPtr GetGuiHandle();

        /// <summary>
        /// Sends a keypress to the GUI. Used for hotkeys.
        /// </summary>
        /// <param name="keys">Keys that have been pressed.</param>
        void SendKey(int keys);
    }
}
