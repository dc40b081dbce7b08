/*
 * Holds compile-time version and suffix string constants for the library.
 */
namespace LinearAlgebra
{
    internal static class BuildInfo
    {
        internal const string Version = "2.1.0.5";
        
        internal const string Suffix = "";
    }
}
