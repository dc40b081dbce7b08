namespace Licensing
{
    /// <summary>
    /// The mapping bandwidth; the numbers are the stored setting MappingSettingsBandwidth, which
    /// MainForm's band range reads by number.
    /// </summary>
    public enum ScaleMode
    {
        ThirdOctave,
        OneOctave,
        ThreeOctaves,
        Broadband,
        /// <summary>
        /// No bandwidth chosen yet.
        /// </summary>
        Undefined
    }
}
