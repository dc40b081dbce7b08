/*
 * Holds the library version and build parts as compile-time string constants visible only inside
 * this assembly.
 */
using System;

namespace FileDialogs
{
    /// <summary>
    /// The library version itself.
    /// </summary>
    internal static class BuildInfo
    {
        internal const string Version = "2.11.2.161";
        internal const string PreRelease = "";
        internal const string BuildYear = "2021";
        internal const string BuildMonth = "6";
        internal const string BuildDay = "25";
    }
}
