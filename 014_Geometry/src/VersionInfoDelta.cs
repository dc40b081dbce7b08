/*
 * Internal constants that give a four-part version string and a suffix string.
 */
using System;

namespace Geometry
{
    internal static class VersionInfoDelta
    {
        internal const string Version = "0.8.11.24";
        internal const string Suffix = "";
    }
}
