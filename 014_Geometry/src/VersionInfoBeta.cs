/*
 * Internal constants that hold a four-part version number and its suffix.
 */
using System;

namespace Geometry
{
    internal static class VersionInfoBeta
    {
        internal const string Version = "1.11.5.92";
        internal const string Suffix = "";
    }
}
