/*
 * Holds fixed build identification strings as internal compile-time constants for this assembly.
 */
namespace Agents
{
    internal static class BuildInfo
    {
        internal const string Version = "1.16.0.66";
        internal const string Suffix = "";
        internal const string Year = "2021";
        internal const string Release = "5";
        internal const string Build = "5";
    }
}
