/*
 * Internal constants that hold a four-part version number and its suffix.
 */
using System;

namespace Geometry
{
    internal static class VersionInfoEpsilon
    {
        internal const string Version = "1.2.0.12";
        internal const string Suffix = "";
    }
}
