/*
 * Holds build version and date parts as internal string constants, visible only inside this
 * assembly.
 */
namespace App.Data
{
    internal static class BuildInfo
    {
        internal const string Version = "3.1.310.3249";
        internal const string Suffix = "";
        internal const string Year = "2025";
        internal const string Month = "11";
        internal const string Day = "25";
    }
}
