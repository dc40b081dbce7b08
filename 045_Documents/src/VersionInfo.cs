/*
 * Internal string constants holding a version number and its year, month and day parts.
 */
namespace Documents
{
    internal static class VersionInfo
    {
        internal const string Version = "0.89.0.224";
        internal const string PreRelease = "";
        internal const string Year = "2021";
        internal const string Month = "5";
        internal const string Day = "5";

    }
}
