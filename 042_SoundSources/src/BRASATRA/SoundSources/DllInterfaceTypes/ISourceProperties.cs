namespace BRASATRA.SoundSources.DllInterfaceTypes
{
    /// <summary>
    /// Event for source label changed.
    /// </summary>
    /// <param name="sender">The object that has sent the event.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void SourceLabelChangedEvent(object sender, SourceLabelChangedEventArgs e);

    /// <summary>
    /// Event for source position changed.
    /// </summary>
    /// <param name="sender">The object that has sent the event.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void SourcePositionChangedEvent(object sender, SourcePositionChangedEventArgs e);

    /// <summary>
    /// Event for orientation changed.
    /// </summary>
    /// <param name="sender">The object that has sent the event.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void SourceOrientationChangedEvent(object sender, SourceOrientationChangedEventArgs e);

    /// <summary>
    /// Interface of the source position, touchscreen label and packed structures interchange class.
    /// </summary>
    public interface ISourceProperties
    {
        /// <summary>
        /// Get or set the source label.
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// This event will be fired if the source label has been changed.
        /// </summary>
        event SourceLabelChangedEvent LabelChanged;

        /// <summary>
        /// Sets new position of the origin coordinate system in global coordinates.
        /// </summary>
        /// <param name="originX">New origin x coordinate in m.</param>
        /// <param name="originY">New origin y coordinate in m.</param>
        /// <param name="originZ">New origin z coordinate in m.</param>
        void SetOrigin(double originX, double originY, double originZ);

        /// <summary>
        /// Sets new source position in local source coordinates.
        /// </summary>
        /// <param name="x">New x coordinate in m.</param>
        /// <param name="y">New y coordinate in m.</param>
        /// <param name="z">New z coordinate in m.</param>
        void SetPosition(double x, double y, double z);

        /// <summary>
        /// This event will be fired if the source position has been changed.
        /// </summary>
        event SourcePositionChangedEvent PositionChanged;

        /// <summary>
        /// Gets current source position in local source coordinates.
        /// </summary>
        /// <param name="x">x coordinate in m.</param>
        /// <param name="y">y coordinate in m.</param>
        /// <param name="z">z coordinate in m.</param>
        void GetPosition(out double x, out double y, out double z);

        /// <summary>
        /// Sets a new orientation in rad.
        /// </summary>
        /// <param name="horRad">New horizontal rotation in rad.</param>
        /// <param name="verRad">New vertical rotation in rad.</param>
        /// <param name="rotRad">New rotation in rad.</param>
        void SetOrientation(double horRad, double verRad, double rotRad);

        /// <summary>
        /// Gets the current orientation in rad.
        /// </summary>
        /// <param name="horRad">Horizontal rotation in rad.</param>
        /// <param name="verRad">Vertical rotation in rad.</param>
        /// <param name="rotRad">Rotation in rad.</param>
        void GetOrientation(out double horRad, out double verRad, out double rotRad);

        /// <summary>
        /// This event will be fired if the source orientation has been changed.
        /// </summary>
        event SourceOrientationChangedEvent OrientationChanged;
    }
}
