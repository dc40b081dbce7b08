/*
 * Holds compile-time string constants for the build's version, an empty version suffix, and the
 * build's year, month and day.
 */
namespace s4dtg
{
    internal static class BuildInfo
    {
        internal const string Version = "3.1.310.3249";
        internal const string VersionSuffix = "";
        internal const string BuildYear = "2025";
        internal const string BuildMonth = "11";
        internal const string BuildDay = "25";
    }
}
