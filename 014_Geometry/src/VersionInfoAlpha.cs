/*
 * Internal constants that give a four-part version string and a suffix string.
 */
using System;

namespace Geometry
{
    internal static class VersionInfoAlpha
    {
        internal const string Version = "1.2.2.27";
        internal const string Suffix = "";
    }
}
