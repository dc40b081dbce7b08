namespace Numerics.Calculus
{
    /// <summary>
    /// Fixed library properties.
    /// </summary>
    internal static class BuildInfo
    {
        #region Version Info
        /// <summary>
        /// Version string with four dot-separated numeric parts.
        /// </summary>
        internal const string Version = "1.33.0.209";
        /// <summary>
        /// Empty when the build is not a pre-release.
        /// </summary>
        internal const string PreRelease = "";
        internal const string YearStamp = "2021"; // Four digits.
        internal const string MinorBuild = "5";    // No leading zeroes.
        internal const string PatchLevel = "10";   // No leading zeroes.
        #endregion
    }
}
