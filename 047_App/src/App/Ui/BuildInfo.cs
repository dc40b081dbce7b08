/*
 * Holds the build's version number, suffix and build identifiers as string constants.
 */
namespace App.Ui
{
  internal static class BuildInfo
  {
    internal const string Version    = "0.89.0.224";
    internal const string Suffix     = "";
    internal const string BuildYear  = "2021";
    internal const string BuildMajor = "5";
    internal const string BuildMinor = "5";
  }
}
