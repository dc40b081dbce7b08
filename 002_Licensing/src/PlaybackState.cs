namespace Licensing
{
    /// <summary>
    /// The mapping weighting; the numbers are the stored setting MappingSettingsWeighting, and
    /// MainForm subtracts the noise for SnRatio (2).
    /// </summary>
    public enum PlaybackState
    {
        /// <summary>
        /// DirectSplZ is 0, so it is the default of an uninitialised field.
        /// </summary>
        DirectSplZ,
        DirectSplAWeighted,
        SnRatio
    }
}
