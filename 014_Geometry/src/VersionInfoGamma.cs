/*
 * Internal constants that give a four-part version string and a suffix string.
 */
using System;

namespace Geometry
{
    internal static class VersionInfoGamma
    {
        internal const string Version = "3.1.4.30";
        internal const string Suffix = "";
    }
}
