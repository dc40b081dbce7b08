/*
 * Holds build identification as string constants: an assembly version, an empty suffix, and year,
 * month and day.
 */
namespace AreaSettingsUi
{
    internal static class BuildInfo
    {
        internal const string AssemblyVersion = "1.33.0.209";
        internal const string VersionSuffix = "";
        internal const string BuildYear = "2021";
        internal const string BuildMonth = "5";
        internal const string BuildDay = "10";
    }
}
