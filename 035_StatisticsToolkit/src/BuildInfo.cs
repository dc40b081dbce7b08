/*
 * Holds build identification as compile-time string constants, reachable only inside this assembly
 * because the class is internal.
 */
namespace Statistics.Toolkit
{
    internal static class BuildInfo
    {
        internal const string VersionNumber = "1.3.0.24";

        internal const string ReleaseLabel = "";

        internal const string BuildYear = "2021";

        internal const string BuildNumber = "5";

        internal const string BuildRevision = "6";
    }
}
