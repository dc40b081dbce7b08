/*
 * Compile-time build constants: a version string, an empty tag, and the build year, month and day
 * held as strings.
 */
using S4.Core;
using s4dtg;

namespace ChartEditor
{
    internal static class BuildInfo
    {
        internal const string Version = "3.1.310.3249";
        internal const string Tag = "";
        internal const string BuildYear = "2025";
        internal const string BuildMonth = "11";
        internal const string BuildDay = "25";
    }
}
