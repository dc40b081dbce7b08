/*
 * Compile-time constants for the version, an empty tag, and the build date split into strings.
 */
namespace App.ScreenCapture;

internal static class BuildInfo {
    internal const string Version = "2.11.2.161";
    internal const string Tag = "";
    internal const string BuildYear = "2021";
    internal const string BuildMonth = "6";
    internal const string BuildDay = "25";
}
