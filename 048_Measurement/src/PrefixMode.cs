namespace Measurement {
    /// <summary>
    /// None uses fixed Resolution and Power. Precision rounds to significant digits and decimals.
    /// </summary>
    public enum PrefixMode {
        None,
        Precision,
        /// <summary>The name the temperature units test for Precision: their step is the base step less their offset.</summary>
        Auto = Precision
    }
}
