namespace DspConfiguration {
    using System;

    /// <summary>
    /// Constants for the build number and build date.
    /// </summary>
    internal static class BuildInfo {
        internal const string Version = "1.10.0.55";
        internal const string CustomVersion = ""; // Custom Version String
        internal const string BuildYear = "2021"; // Build Year YYYY
        internal const string BuildMonth = "5"; // Build Month Number M
        internal const string BuildDay = "11"; // Build Day Number D
    }
}
