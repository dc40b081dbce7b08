namespace Licensing
{
    public enum PlaybackState
    {
        /// <summary>
        /// None is 0, so it is the default of an uninitialised field.
        /// </summary>
        None,
        AWeighting,
        CWeighting
    }
}
