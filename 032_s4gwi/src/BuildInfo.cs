/*
 * Holds build metadata as string constants: a dotted version, an empty suffix, and the build's
 * year, month and day.
 */
namespace s4gwi
{
    internal static class BuildInfo
    {
        internal const string Version = "2.11.2.161";
        internal const string Suffix = "";
        internal const string Year = "2021";
        internal const string Month = "6";
        internal const string Day = "25";
    }
}
