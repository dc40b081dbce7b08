/*
 * Holds product version and build identification strings as constants visible only inside this
 * assembly.
 */
namespace ProcessorArrays
{
    internal static class VersionInfo
    {
        internal const string ProductVersion = "1.7.0.45";
        internal const string VersionSuffix = "";
        internal const string BuildYear = "2021";
        internal const string BuildNumber = "5";
        internal const string RevisionNumber = "6";
    }
}
