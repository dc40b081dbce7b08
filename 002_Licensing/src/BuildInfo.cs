/*
 * Compile-time constants for the build's version string, an empty version suffix, and the build
 * year, month and day as strings.
 */
using System.Runtime.Versioning;

namespace Licensing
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
