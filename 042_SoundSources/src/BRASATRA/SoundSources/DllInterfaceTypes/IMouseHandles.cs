namespace BRASATRA.SoundSources.DllInterfaceTypes
{
    /// <summary>
    /// Event for handle changed
    /// </summary>
    /// <param name="sender">The object that has sent the event.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void MouseHandlesChangedEvent(object sender, MouseHandlesChangedEventArgs e);

    /// <summary>
    /// Interface of the mouse handle class.
    /// </summary>
    public interface IMouseHandles
    {
        /// <summary>
        /// This event will be fired if any output mouse handle has changed.
        /// </summary>
        event MouseHandlesChangedEvent MouseHandlesChanged;

        /// <summary>
        /// Gets the number of mouse handles
        /// </summary>
        /// <returns>Number of mouse handles.</returns>
        int GetMouseHandleCount();

        /// <summary>
        /// Gets the properties of the specified mouse handle.
        /// </summary>
        /// <param name="handleIndex">Index of the mouse handle to be interrogated.</param>
        /// <returns>Mouse handle properties.</returns>
        /// <exception cref="SoundSourceException">If the handleIndex is invalid.</exception>
        MouseHandleProperties GetMouseHandleProperties(int handleIndex);

        /// <summary>
        /// Sets the properties of the specified mouse handle.
        /// </summary>
        /// <param name="handleIndex">Index of the mouse handle to set.</param>
        /// <param name="newProperties">The new mouse handle properties.</param>
        /// <param name="finished">True, if the mouse positioning is finished, false during mouse movement.</param>
        /// <returns>Whether the new mouse handle properties are different from the previous properties.</returns>
        /// <exception cref="SoundSourceException">If the handleIndex is invalid.</exception>
        bool SetMouseHandleProperties(int handleIndex, MouseHandleProperties newProperties, bool finished);
    }
}
