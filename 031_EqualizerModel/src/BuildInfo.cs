/*
 * Holds the build's version, suffix and build year, month and day as compile-time string constants
 * that are visible only within this assembly.
 */
using System.Runtime.CompilerServices;

namespace Equalizer.Model
{
    internal static class BuildInfo
    {
        internal const string Version = "3.1.310.3249";
        internal const string BuildSuffix = "";
        internal const string BuildYear = "2025";
        internal const string BuildMonth = "11";
        internal const string BuildDay = "25";
    }
}
