/*
 * Holds compile-time version and label constants for the signing assembly.
 */
namespace Signing
{
    using System;

    internal static class Release
    {
        internal const string Version = "1.0.0.1";
        internal const string Label = "";
    }
}
