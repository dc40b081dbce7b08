/*
 * Stamps the assembly with title, description, product and version attributes, and keeps the same
 * version number, an empty suffix and build-day parts as internal constants for code in the
 * assembly.
 */
using System.Reflection;

[assembly: AssemblyTitle("BRASATRA.FormatSpecs")]
[assembly: AssemblyDescription("BRASATRA.FormatSpecs")]
[assembly: AssemblyProduct("BRASATRA.FormatSpecs")]

[assembly: AssemblyVersion("0.31.0.62")]
[assembly: AssemblyFileVersion("0.31.0.62")]

namespace FileBundles
{
    internal static class BuildInfo
    {
        internal const string VersionNumber = "0.31.0.62";
        internal const string VersionSuffix = "";
        internal const string BuildYear = "2022";
        internal const string BuildMonth = "10";
        internal const string BuildDay = "14";
    }
}
