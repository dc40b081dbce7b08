/*
 * Holds version and build-date values as assembly-internal string constants, which are copied into
 * each place that references them at compile time.
 */
namespace RemotingProxies
{
    internal static class VersionInfo
    {
        internal const string Version = "3.1.310.3249";
        internal const string VersionSuffix = "MyVersionInformation: rhio";
        internal const string BuildYear = "2025";
        internal const string BuildMonth = "11";
        internal const string BuildDay = "25";
    }
}
