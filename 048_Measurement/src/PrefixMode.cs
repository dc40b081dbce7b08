namespace Measurement {
    /// <summary>
    /// None uses fixed Resolution and Power. Precision rounds to significant digits and decimals.
    /// </summary>
    public enum PrefixMode {
        None,
        Precision,
        /// <summary>The temperature units take the base step and then shift it by their offset.</summary>
        Auto
    }
}
