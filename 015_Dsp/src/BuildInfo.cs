/*
 * Compile-time string constants for the version, release label and build date, inlined wherever
 * they are referenced.
 */
using System;

namespace s3
{

    internal static class BuildInfo
    {
        internal const string Version = "1.3.5.129";

        internal const string ReleaseLabel = "";

        internal const string BuildYear = "2025";

        internal const string BuildMonth = "11";

        internal const string BuildDay = "20";
    }
}
