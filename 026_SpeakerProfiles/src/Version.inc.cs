/*
 * Compile-time build constants: a version string, an empty suffix, and the build date split into
 * year, month and day strings.
 */
namespace SpeakerProfiles
{
    internal static class BuildInfo
    {
        internal const string Version = "0.31.0.62";
        internal const string Suffix = "";

        internal const string Year = "2022";
        internal const string Month = "10";
        internal const string Day = "14";
    }
}
