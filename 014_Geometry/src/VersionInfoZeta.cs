/*
 * Internal constants that hold a four-part version number and its suffix.
 */
using System;

namespace Geometry
{
    internal static class VersionInfoZeta
    {
        internal const string Version = "17.30.0.67";
        internal const string Suffix = "";
    }
}
